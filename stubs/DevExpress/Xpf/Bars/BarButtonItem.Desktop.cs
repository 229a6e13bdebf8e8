// Stand-in for DevExpress.Xpf.Bars' toolbar and button (DevExpress not served): a toolbar holding
// bar items, and a button item that raises ItemClick when clicked.
using System.Windows.Controls;

namespace DevExpress.Xpf.Bars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public partial class ItemClickEventArgs : System.EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    public partial class BarButtonItem : BarItem
    {
        public object Content { get; set; }

        public event ItemClickEventHandler ItemClick;

        public void PerformClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }
    }

    public partial class ToolBarControl : ItemsControl
    {
    }
}
