// Stand-in for Catel's please-wait window (not served): a small topmost window with the message,
// shown until Hide.
using System.Windows;

namespace Catel.Windows
{
    public static partial class PleaseWaitHelper
    {
        private static Window _window;

        public static void Show(string message = "")
        {
            Hide();
            _window = new Window
            {
                Content = message,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = WindowStyle.None,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Topmost = true,
                ShowInTaskbar = false
            };
            _window.Show();
        }

        public static void Hide()
        {
            _window?.Close();
            _window = null;
        }
    }
}
