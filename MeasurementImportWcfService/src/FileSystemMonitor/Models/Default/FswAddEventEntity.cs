/*
 * Adds creation and modified times and move marking to a watcher event. The delete handler sets
 * IsMarkedForMove and MoveOldPath when a deleted path matches this entry's creation time and name.
 */
using System;

namespace MeasurementImportWcfService.FileSystemMonitor.Models.Default
{
    using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;

    public class FswAddEventEntity : BaseFswEventEntity, IFswAddEventEntity
    {
        public DateTime CreationTime { get; set; }

        public bool IsMarkedForMove { get; set; }
        public DateTime ModifiedTime { get; set; }
        public string MoveOldPath { get; set; }

        public FswAddEventEntity() : base()
        {
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
