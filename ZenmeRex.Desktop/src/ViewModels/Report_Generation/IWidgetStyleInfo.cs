/*
 * Defines the NONE, SIZE and MOVE selection modes and a covariant getter for widget info.
 */
namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public enum SelctMode
    {
        NONE,
        SIZE,
        MOVE
    }

    public interface IWidgetStyleInfo<out T>
    {
        T GetWidgetInfo();
    }
}
