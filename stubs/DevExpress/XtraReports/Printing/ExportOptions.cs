// Stand-in for the DevExpress export options (DevExpress not served): the options of each export
// format, which copy their settings from another options object of the same kind.
namespace DevExpress.XtraPrinting
{
    public abstract partial class ExportOptionsBase
    {
        public abstract void Assign(ExportOptionsBase source);
    }

    public partial class PdfExportOptions : ExportOptionsBase
    {
        public override void Assign(ExportOptionsBase source)
        {
        }
    }

    public partial class DocxExportOptions : ExportOptionsBase
    {
        public override void Assign(ExportOptionsBase source)
        {
            var options = (DocxExportOptions)source;
            this.ExportMode = options.ExportMode;
            this.TableLayout = options.TableLayout;
        }
    }
}
