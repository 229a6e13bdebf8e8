using System.Threading.Tasks;

namespace ZenmeRex.Services.Utils
{
    /// <summary>
    /// Defines an helper service to help process data coming from a xml file
    /// </summary>
    /// <typeparam name="T">file data store type</typeparam>
    public interface IFileSerializer<T>
    {
        /// <summary>
        /// Deserialize the user data from the XML file identified using the user key
        /// </summary>
        /// <param name="filePath">Path to deserialize data from</param>
        /// <param name="id">Identified to store the data with</param>
        /// <returns>A serialized version of the data in the XMl file identified by the user key</returns>
        Task<T> DeSerialize(string filePath, string id);
        /// <summary>
        /// Serializes the given data to file
        /// </summary>
        /// <param name="userCover">The user data to store in the XML file</param>
        /// <param name="filePath">Uri to serialize file into</param>
        /// <returns>A Task that performs the required operation</returns>
        Task<bool> Serialize(T userCover, string filePath);
    }
}
