/*
 * Describes a report widget's placement as doubles: position, current size, and maximum and
 * minimum size. Flags control visibility, moving and resizing.
 */
namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public interface IReportWidgetPositionInfo
    {
        double X { get; set; }

        double Y { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        double MaxWidth { get; set; }

        double MaxHeight { get; set; }

        double MinWidth { get; set; }

        double MinHeight { get; set; }

        bool IsVisible { get; set; }

        bool IsMovable { get; set; }

        bool CanResize { get; set; }
    }
}
