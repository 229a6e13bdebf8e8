// Stand-in for the DevExpress WPF grid (DevExpress not served): the rows a grid shows (bindable, with
// the row selected) and its view, which is what the grid prints; the tree list with its view.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;

namespace DevExpress.Xpf.Grid
{
    public partial class GridControl
    {
        private DataViewBase _view;

        public GridControl()
        {
            View = new TableView();
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(GridControl));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(GridControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public DataViewBase View
        {
            get { return _view; }
            set
            {
                _view = value;
                if (_view != null)
                {
                    _view.DataControl = this;
                }
            }
        }
    }

    /// <summary>A grid's view; printing it prints a line for each row of the grid.</summary>
    public abstract partial class DataViewBase : Control, IPrintableControl
    {
        public GridControl DataControl { get; internal set; }

        public IEnumerable<string> GetPrintLines()
        {
            var rows = DataControl?.ItemsSource as IEnumerable;
            return rows == null || rows is string ? Enumerable.Empty<string>() : rows.Cast<object>().Select(r => r?.ToString() ?? string.Empty).ToList();
        }
    }

    public partial class TableView : DataViewBase
    {
    }

    public partial class TreeListControl : Control
    {
        public TreeListView View { get; set; }
    }
}
