/*
 * A drag-and-drop list box that pages its items as the user scrolls. Reaching the bottom runs
 * LoadCommand with "DOWN" unless IsLastPage, and reaching the top runs it with "UP" unless
 * IsFirstPage. After a load, and whenever the scrollable height changes off the first page, it
 * moves the scroll position to ScrollableHeight times VerticalOffsetValue. The four dependency
 * properties are inputs only; the control never writes them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZenmeRex.UserControls.Helpers;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Controls
{
    public class InspectionRoundAssetDragDropListBox :DragAndDropListBox
    {

        // Using a DependencyProperty as the backing store for IsFirstPage.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsFirstPageProperty =
        DependencyProperty.Register("IsFirstPage", typeof(bool), typeof(InspectionRoundAssetDragDropListBox));

        public bool IsFirstPage
        {
            get => (bool)GetValue(IsFirstPageProperty);
            set => SetValue(IsFirstPageProperty, value);
        }

        // Using a DependencyProperty as the backing store for IsLastPage.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsLastPageProperty =
            DependencyProperty.Register("IsLastPage", typeof(bool), typeof(InspectionRoundAssetDragDropListBox));

        public bool IsLastPage
        {
            get => (bool)GetValue(IsLastPageProperty);
            set => SetValue(IsLastPageProperty, value);
        }

        public static readonly DependencyProperty LoadCommandProperty =
            DependencyProperty.Register("LoadCommand", typeof(ICommand), typeof(InspectionRoundAssetDragDropListBox));

        /// <summary>
        /// Must be set whenever paging can fire, because a null command throws on the first edge
        /// scroll.
        /// </summary>
        public ICommand LoadCommand
        {
            get => (ICommand)GetValue(LoadCommandProperty);
            set => SetValue(LoadCommandProperty, value);
        }

        public static readonly DependencyProperty VerticalOffsetValueProperty =
            DependencyProperty.Register("VerticalOffsetValue", typeof(double), typeof(InspectionRoundAssetDragDropListBox));

        /// <summary>
        /// A fraction of ScrollableHeight: 0.5 with a scrollable height of 800 scrolls to 400. The
        /// value 1234 turns repositioning off, and when unset the value is 0, which scrolls to the
        /// top.
        /// </summary>
        public double VerticalOffsetValue
        {
            get => (double)GetValue(VerticalOffsetValueProperty);
            set => SetValue(VerticalOffsetValueProperty, value);
        }


        private ScrollViewer _scrollViewer;

        /// <summary>
        /// Detaches from any earlier ScrollViewer before looking up the new one, so a reapplied
        /// template neither leaves a handler on the old viewer nor attaches twice.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
            }
            _scrollViewer = this.GetDescendantByType<ScrollViewer>();

            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
            }
        }
        
        double _previousScrollableHeight = 0;
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // A change in scrollable height shows that new content has been laid out, which can
            // arrive in a later ScrollChanged than the load itself, so the offset is reapplied
            // then. On the first page the stored height is not updated.
            if (!CommonUtils.NearlyEqual(_previousScrollableHeight, _scrollViewer.ScrollableHeight))
            {
                if (!IsFirstPage)
                {
                    _previousScrollableHeight = _scrollViewer.ScrollableHeight;
                    if (!CommonUtils.NearlyEqual(VerticalOffsetValue, 1234))
                    {
                        var targetOffset = _scrollViewer.ScrollableHeight * VerticalOffsetValue;
                        _scrollViewer.ScrollToVerticalOffset(targetOffset);
                    }

                }
            }

            // Both edge checks also need the scroll direction, so a height change alone never
            // triggers a load.
            if (e.VerticalChange > 0 && CommonUtils.NearlyEqual(_scrollViewer.VerticalOffset, _scrollViewer.ScrollableHeight))
            {
                if (!IsLastPage)
                {
                    LoadCommand.Execute("DOWN");
                    var targetOffset = _scrollViewer.ScrollableHeight * VerticalOffsetValue;
                    if (!CommonUtils.NearlyEqual(VerticalOffsetValue, 1234))
                        _scrollViewer.ScrollToVerticalOffset(targetOffset);
                }
            }
            else if (e.VerticalChange < 0 && CommonUtils.NearlyEqual(_scrollViewer.VerticalOffset, 0) && !IsFirstPage) 
            {
                LoadCommand.Execute("UP");
                var targetOffset = _scrollViewer.ScrollableHeight * VerticalOffsetValue;
                if (!CommonUtils.NearlyEqual(VerticalOffsetValue, 1234))
                    _scrollViewer.ScrollToVerticalOffset(targetOffset);
            }

        }
    }
    
}
