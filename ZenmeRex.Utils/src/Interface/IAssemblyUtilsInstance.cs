using System.Reflection;

namespace ZenmeRex.Utils.Interface
{
    /// <summary>
    /// Utilities for assembly operations.
    /// </summary>
    /// <tags>ExcludeFromCodeCoverage</tags>
    public interface IAssemblyUtilsInstance
    {
        /// <summary>
        /// Gets the application assembly.
        /// </summary>
        /// <returns>Application assembly.</returns>
        Assembly GetApplicationAssembly();

        /// <summary>
        /// Gets the application assembly full name.
        /// </summary>
        /// <returns>Returns the application fulll name.</returns>
        string GetApplicationAssemblyFullName();

        /// <summary>
        /// Gets the version from Application Assembly.
        /// </summary>
        /// <returns>Version from assembly.</returns>
        string GetVersion();

        /// <summary>
        /// Gets the get application assembly folder.
        /// </summary>
        /// <returns>string</returns>
        string GetGetApplicationAssemblyFolder();
    }
}
