// Stand-in for DevExpress.Xpf.Bars' toolbar and button (DevExpress not served): a toolbar holding
// bar items, and a button item with its ItemClick event.
using System.Windows.Controls;

namespace DevExpress.Xpf.Bars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public partial class ItemClickEventArgs : System.EventArgs
    {
    }

    public partial class BarButtonItem : BarItem
    {
        public object Content { get; set; }

        public event ItemClickEventHandler ItemClick;
    }

    public partial class ToolBarControl : ItemsControl
    {
    }
}
