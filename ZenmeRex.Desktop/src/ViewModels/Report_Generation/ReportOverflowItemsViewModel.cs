/*
 * Base for report overflow items, adding placement-modified and extra-data flags.
 */
namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportOverflowItemsViewModel : ReportTemplateUtilizationViewModelBase
    {
        public bool IsPlacementModified { get; set; }

        public bool IsExtraData { get; set; }
    }
}
