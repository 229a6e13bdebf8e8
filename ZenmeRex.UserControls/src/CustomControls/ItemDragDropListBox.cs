/*
 * Adds scroll paging to the drag-and-drop list of SelectedReportMeasurements items. After the
 * template is applied it hooks the inner ScrollViewer. Reaching the bottom while scrolling down
 * runs LoadCommand with "DOWN" unless IsLastPage is set, and reaching the top while scrolling up
 * runs it with "UP" unless IsFirstPage is set. Both cases then jump to the middle of the
 * scrollable range.
 */
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.UserControls.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Class of the item where one of the drag and drop items composing of
    /// </summary>
    public class ItemDragDropListBox : DragAndDropListBox<SelectedReportMeasurements>
    {
        public static readonly DependencyProperty LoadCommandProperty =
            DependencyProperty.Register("LoadCommand", typeof(ICommand), typeof(ItemDragDropListBox));

        public static readonly DependencyProperty IsFirstPageProperty =
            DependencyProperty.Register("IsFirstPage", typeof(bool), typeof(ItemDragDropListBox));

        public static readonly DependencyProperty IsLastPageProperty =
            DependencyProperty.Register("IsLastPage", typeof(bool), typeof(ItemDragDropListBox));

        private const string SCROLL_UP = "UP";
        private const string SCROLL_DOWN = "DOWN";

        private ScrollViewer _scrollViewer;

        public ICommand LoadCommand
        {
            get { return (ICommand)this.GetValue(LoadCommandProperty); }
            set { this.SetValue(LoadCommandProperty, value); }
        }

        /// <summary>
        /// Drops the handler from any previous ScrollViewer before hooking the new one, so
        /// re-templating never leaves two subscriptions.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged -= _scrollViewer_ScrollChanged;
            }

            _scrollViewer = this.GetDescendantByType<ScrollViewer>();

            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged += _scrollViewer_ScrollChanged;
            }
        }

        private void _scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && _scrollViewer.VerticalOffset == _scrollViewer.ScrollableHeight)
            {
                if (!IsLastPage)
                {
                    // LoadCommand is called without a null check, so it must be bound before the
                    // list can be scrolled to an edge.
                    LoadCommand.Execute(SCROLL_DOWN);

                    // Mid-point jump: a scrollable height of 600 gives 300, away from both edges,
                    // so the next page needs another full scroll.
                    var offset = (_scrollViewer.ScrollableHeight) / 2;

                    _scrollViewer.ScrollToVerticalOffset(offset);
                }
            }
            else if (e.VerticalChange < 0 && _scrollViewer.VerticalOffset == 0 && !IsFirstPage)
            {
                LoadCommand.Execute(SCROLL_UP);

                var offset = (_scrollViewer.ScrollableHeight) / 2;

                _scrollViewer.ScrollToVerticalOffset(offset);
            }

            // With an extent under one unit the list is effectively empty, so the view returns to
            // the top.
            if (e.ExtentHeight < 1)
            {
                _scrollViewer.ScrollToTop();
            }
        }

        public bool IsFirstPage
        {
            get { return (bool)this.GetValue(IsFirstPageProperty); }
            set { this.SetValue(IsFirstPageProperty, value); }
        }

        public bool IsLastPage
        {
            get { return (bool)this.GetValue(IsLastPageProperty); }
            set { this.SetValue(IsLastPageProperty, value); }
        }
    }
}
