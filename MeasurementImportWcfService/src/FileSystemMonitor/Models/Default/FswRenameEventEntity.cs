/*
 * Adds the path and name from before a rename. When IsMarkedForAdd is set, the rename handler
 * imports the new path instead of renaming the stored measurement.
 */
namespace MeasurementImportWcfService.FileSystemMonitor.Models.Default
{
    using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;

    public class FswRenameEventEntity : BaseFswEventEntity, IFswRenameEventEntity
    {
        public string OldPath { get; set; }
        public string OldFileName { get; set; }
        public bool IsMarkedForAdd { get; set; }
        public FswRenameEventEntity() : base()
        {
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
