/*
 * A DevExpress export options view model subclass that adds no behaviour of its own.
 */
namespace ZenmeRex.UserControls.ViewModels
{
    using DevExpress.Xpf.Printing.PreviewControl;
    using DevExpress.XtraPrinting;

    public class DevExpressExportOptionsViewModel: ExportOptionsViewModel
    {
        /// <summary>
        /// Hands the printing system straight to the base class.
        /// </summary>
        public DevExpressExportOptionsViewModel(PrintingSystemBase printingSystem) : base(printingSystem)
        {
        }
    }
}
