// Stand-in for DevExpress.Xpf.Core (DevExpress not served): the themed window shown as a dialog
// with command buttons, and the application theme setting. No theme resources are drawn.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Core
{
    public partial class ThemedWindow : Window
    {
        /// <summary>Shows the window modally; closing it with a true result picks the default
        /// command, any other close the cancel command.</summary>
        public UICommand ShowDialog(IEnumerable<UICommand> commands)
        {
            var list = commands.ToList();
            return ShowDialog() == true ? list.FirstOrDefault(c => c.IsDefault) : list.FirstOrDefault(c => c.IsCancel);
        }
    }

    public static partial class ApplicationThemeHelper
    {
        public static string ApplicationThemeName { get; set; }
    }

    public partial class Theme
    {
        public static readonly Theme Office2016White = new Theme("Office2016White");

        public Theme(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
