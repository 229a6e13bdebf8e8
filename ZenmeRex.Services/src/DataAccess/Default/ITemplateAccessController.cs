using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZenmeRex.Services.DataAccess.Default
{
    /// <summary>
    /// Keeps the report templates: they are added, changed, removed and read with the same calls
    /// as the reports, and the same events tell of additions and changes.
    /// </summary>
    public interface ITemplateAccessController<T> : IDataAccessController<T>
    {
        event EventHandler<T> OnReportAddedEvent;

        event EventHandler<T> OnReportDeledEvent;

        event EventHandler<T> OnReportUpdatedEvent;

        int Delete(T data);

        int Insert(T data);

        int Update(T data);

        Task<IEnumerable<T>> GetRecordsWithObjScope();
    }
}
