using BriviFen.Models;
using System.Linq;

namespace BriviFen.Plugins
{
    /// <summary>
    /// Generic over the device object type built from a response, and limited to reference types.
    /// </summary>
    interface ISelmetraPlugin<T> where T : class
    {
        /// <summary>
        /// This loads all the plgin DLLs from the folder that matches 'BriviFen.Plugins' - it reads from APPDATA folder 'Plugin' sub folder.
        /// All those DLLs are evaluated for the supported types and the member functions.
        /// </summary>
        void LoadSupportedPlugnsIfAny();

        /// <summary>
        /// Once we have the plugins then this function checks whether the reposnse received from camera is suitable for this plugin.
        /// This should be checked whether the response is supporting for the types/endpoints that this plugin supports.
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        bool IsValidResponse(string response);

        /// <summary>
        /// Input values are 
        /// Response - device response
        /// address - This is the ip address of the Engine (remote or local)
        /// type - USB OR WIFI
        /// </summary>
        /// <param name="response"></param>
        /// <param name="address"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        T GetObject(string response, string address,ConnectionType type, ISelmetraDeviceConfiguration config);
       
    }
}
