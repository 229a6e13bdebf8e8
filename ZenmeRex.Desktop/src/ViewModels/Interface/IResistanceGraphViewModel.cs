/*
 * Exposes a settable WPF bitmap for a resistance graph, plus a test-instance flag.
 */
using System.Windows.Media.Imaging;

namespace ZenmeRex.Desktop.ViewModels.Interface
{
    public interface IResistanceGraphViewModel
    {
        BitmapSource GraphImage { get; set; }

        bool IsTestInstance { get; set; }
    }
}
