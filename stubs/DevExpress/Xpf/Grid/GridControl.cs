// Stand-in for the DevExpress WPF grid (DevExpress not served): plain controls and row objects
// under the grid's names; no grid is drawn.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public partial class GridControl : Control
    {
    }

    public partial class TreeListView : Control
    {
        /// <summary>The grid's notice that a node was checked or unchecked.</summary>
        protected virtual void RaiseNodeCheckStateChanged(TreeListNode node)
        {
        }
    }

    public partial class TreeListNode
    {
        public bool? IsChecked { get; set; }

        public object Content { get; set; }

        public TreeListNode ParentNode { get; set; }
    }

    /// <summary>The data of one card of a card view; Row is the bound item.</summary>
    public partial class CardData
    {
        public object Row { get; set; }
    }

    public partial class ColumnBase
    {
        public object ActualColumnChooserHeaderCaption { get; set; }
    }

    /// <summary>The panel of a column header, holding the caption and the sort indicator.</summary>
    public partial class ColumnHeaderDockPanel : Panel
    {
        public UIElement SortIndicator { get; set; }

        public Thickness ContentMargin { get; set; }
    }
}
