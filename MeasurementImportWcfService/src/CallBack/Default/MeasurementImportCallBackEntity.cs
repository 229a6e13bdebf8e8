/*
 * Data contract carrying one progress callback to the client: the callback kind, the import
 * status, a total and separate pending counts for add, rename and delete requests, plus the names
 * of failed watcher entries.
 */
using System.Collections.Generic;

namespace MeasurementImportWcfService.CallBack.Default
{
    [System.Runtime.Serialization.DataContract]
    public class MeasurementImportCallBackEntity
    {
        public MeasurementImportCallBackEntity()
        {
        }
        [System.Runtime.Serialization.DataMember]
        public CallBackParameterType CallBackParameterType { get; set; }

        [System.Runtime.Serialization.DataMember]
        public ImportOperationStatus ImportStatus { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int TotalCount { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int AddRequestPendingCount { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int RenameRequestPendingCount { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int DeleteRequestPendingCount { get; set; }

        /// <summary>
        /// The constructor leaves this list null, so a sender that never assigns it sends none.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<string> FailedFswEntries { get; set; }
    }
}
