/*
 * Marks a watcher event as a deletion; it carries only the base data, and its Dispose just calls
 * the base.
 */
namespace MeasurementImportWcfService.FileSystemMonitor.Models.Default
{
    using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
    public class FswDeleteEventEntity : BaseFswEventEntity, IFswDeleteEventEntity
    {
        public FswDeleteEventEntity() : base()
        {
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
