using ZenmeRex.ModelEntities.ReportGeneration;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZenmeRex.Services.DataAccess.Default
{
    /// <summary>
    /// Provide's the contract for the object scopes
    /// assets and measurements to return back in their base format
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IDevExpressTemplateAccessController<T>
    {
        /// <summary>
        /// Get Templates present based on Object Scope (Org or User)
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<ITemplate>> GetRecordsWithObjScope();

        /// <summary>
        /// Get Default Templates(System) based on Object Scope
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<ITemplate>> GetDefaultRecordsWithObjScope();
    }
}
