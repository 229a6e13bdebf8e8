// Stand-in for the DevExpress export options controllers (DevExpress not served): the controller
// of an options object names the file extension of its format.
namespace DevExpress.XtraPrinting.Native.ExportOptionsControllers
{
    public partial class ExportOptionsControllerBase
    {
        public static ExportOptionsControllerBase GetControllerByOptions(ExportOptionsBase options)
        {
            return new ExportOptionsControllerBase();
        }

        public string GetFileExtension(ExportOptionsBase options)
        {
            return options is DocxExportOptions ? ".docx" : ".pdf";
        }
    }
}
