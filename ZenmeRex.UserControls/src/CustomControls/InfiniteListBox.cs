/*
 * Pages a list box's content as the user scrolls. After the template is applied it finds the inner
 * ScrollViewer and handles its ScrollChanged event. Reaching the bottom while scrolling down runs
 * LoadCommand with "DOWN" unless IsLastPage is set, and reaching the top while scrolling up runs
 * it with "UP" unless IsFirstPage is set; the view is then moved away from the edge. How it moves
 * depends on the type name of the DataContext, and VerticalOffsetValue, IsLoadedEnough and the
 * page flags are state shared with the bound view model through dependency properties.
 */
using ZenmeRex.UserControls.Helpers;
using ZenmeRex.Utils;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Class for paging, not working properly in every case
    /// </summary>
    public class InfiniteListBox : ListBox
    {
        public static readonly DependencyProperty LoadCommandProperty = DependencyProperty.Register("LoadCommand", typeof(ICommand), typeof(InfiniteListBox));

        public static readonly DependencyProperty LoadViewProperty = DependencyProperty.Register("LoadView", typeof(bool), typeof(InfiniteListBox));

        public static readonly DependencyProperty IsFirstPageProperty = DependencyProperty.Register("IsFirstPage", typeof(bool), typeof(InfiniteListBox));

        public static readonly DependencyProperty IsLastPageProperty = DependencyProperty.Register("IsLastPage", typeof(bool), typeof(InfiniteListBox));

        public static readonly DependencyProperty IsLoadedEnoughProperty = DependencyProperty.Register("IsLoadedEnough", typeof(bool), typeof(InfiniteListBox));

        /// <summary>
        /// Read as a fraction of ScrollableHeight when re-positioning: 0.25 with a scrollable
        /// height of 800 scrolls to 200.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetValueProperty = DependencyProperty.Register("VerticalOffsetValue", typeof(double), typeof(InfiniteListBox));

        public static readonly DependencyProperty IsScrollVisbileProperty = DependencyProperty.Register("IsScrollVisbile", typeof(bool), typeof(InfiniteListBox));

        private const string SCROLL_UP = "UP";
        private const string SCROLL_DOWN = "DOWN";

        /// <summary>
        /// Scrollable height recorded at the last re-seek; when it changes while not on the first
        /// page, the proportional re-seek below runs.
        /// </summary>
        private double _previousScrollableHeight = 0;

        public ICommand LoadCommand
        {
            get { return (ICommand)this.GetValue(LoadCommandProperty); }
            set { this.SetValue(LoadCommandProperty, value); }
        }

        public bool LoadView
        {
            get { return (bool)this.GetValue(LoadViewProperty); }
            set { this.SetValue(LoadViewProperty, value); }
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

        public bool IsLoadedEnough
        {
            get { return (bool)this.GetValue(IsLoadedEnoughProperty); }
            set { this.SetValue(IsLoadedEnoughProperty, value); }
        }

        public double VerticalOffsetValue
        {
            get { return (double)this.GetValue(VerticalOffsetValueProperty); }
            set { this.SetValue(VerticalOffsetValueProperty, value); }
        }

        public bool IsScrollVisbile
        {
            get { return (bool)this.GetValue(IsScrollVisbileProperty); }
            set { this.SetValue(IsScrollVisbileProperty, value); }
        }

        private ScrollViewer _scrollViewer;

        /// <summary>
        /// Unhooks the previous ScrollViewer before hooking the new one, so re-applying the
        /// template leaves a single ScrollChanged subscription.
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

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // IsScrollVisbile is true only while the content is taller than the viewport.
            if (_scrollViewer.ScrollableHeight > 0)
                IsScrollVisbile = true;
            else
                IsScrollVisbile = false;

            // The branches below match substrings of the full type name of the ScrollViewer's
            // DataContext, so any type whose name contains one of the listed names matches.
            var obj = ((FrameworkElement)sender).DataContext;

            if (!CommonUtils.NearlyEqual(_previousScrollableHeight, _scrollViewer.ScrollableHeight) && !IsFirstPage) // if ExtendLoad
            {
                _previousScrollableHeight = _scrollViewer.ScrollableHeight;

                if (obj != null && obj.GetType().ToString().Contains("MeasurementsTabViewModel"))
                {
                    if (!CommonUtils.NearlyEqual(VerticalOffsetValue, 1234))
                    {
                        double newVerticalOffset = _scrollViewer.ScrollableHeight * VerticalOffsetValue;
                        _scrollViewer.ScrollToVerticalOffset(newVerticalOffset);
                    }
                }
            }

            // The bottom is detected by exact equality of VerticalOffset and ScrollableHeight, so
            // only a scroll that lands on the very end loads more.
            if (e.VerticalChange > 0 && _scrollViewer.VerticalOffset == _scrollViewer.ScrollableHeight) // when scrolling down
            {
                if (!IsLastPage) // Due to a fix in some instances pages get loaded twice and scrolling upwards gives odd results
                {
                    LoadCommand?.Execute(SCROLL_DOWN);

                    // The first load at the bottom only sets IsLoadedEnough and re-seeks the
                    // measurements view; once it is true, later loads also re-seek the other
                    // listed views.
                    if (IsLoadedEnough)
                    {
                        if (obj != null)
                        {
                            string currentViewModel = obj.GetType().ToString();

                            if (currentViewModel.Contains("MeasurementsTabViewModel"))
                            {
                                double newVerticalOffset = _scrollViewer.ScrollableHeight * VerticalOffsetValue;
                                _scrollViewer.ScrollToVerticalOffset(newVerticalOffset);
                            }
                            else if (currentViewModel.Contains("ThermalImageSelectionViewModel") || currentViewModel.Contains("AssetListViewModel") || currentViewModel.Contains("AssetEditListViewModel"))
                            {
                                // Jumps to the middle, e.g. 500 for a scrollable height of 1000,
                                // so the next load needs another full scroll to an edge.
                                double scrollAmount = (_scrollViewer.ScrollableHeight) / 2;
                                _scrollViewer.ScrollToVerticalOffset(scrollAmount);
                            }
                        }
                    }
                    else
                    {
                        IsLoadedEnough = true;
                        if (obj != null && obj.GetType().ToString().Contains("MeasurementsTabViewModel"))
                        {
                            double newVerticalOffset = _scrollViewer.ScrollableHeight * VerticalOffsetValue;
                            _scrollViewer.ScrollToVerticalOffset(newVerticalOffset);
                        }
                    }
                }
            }
            else if (e.VerticalChange < 0 && _scrollViewer.VerticalOffset == 0 && (!IsFirstPage)) // when scrolling up
            {
                // Upward loading does not wait for IsLoadedEnough, and its list of type names that
                // get the mid-point jump also includes AssetInfoOverviewRightPaneControlViewModel.
                LoadCommand?.Execute(SCROLL_UP);

                if (obj != null)
                {
                    string currentViewModel = obj.GetType().ToString();

                    if (currentViewModel.Contains("MeasurementsTabViewModel"))
                    {
                        double newVerticalOffset = _scrollViewer.ScrollableHeight * VerticalOffsetValue;
                        _scrollViewer.ScrollToVerticalOffset(newVerticalOffset);
                    }
                    else if (currentViewModel.Contains("ThermalImageSelectionViewModel") || currentViewModel.Contains("AssetListViewModel") || currentViewModel.Contains("AssetEditListViewModel") || currentViewModel.Contains("AssetInfoOverviewRightPaneControlViewModel"))
                    {
                        double scrollAmount = (_scrollViewer.ScrollableHeight) / 2;
                        _scrollViewer.ScrollToVerticalOffset(scrollAmount);
                    }
                }
            }

            // An extent under one unit means there is effectively no content, so the view is reset
            // to the top.
            if (e.ExtentHeight < 1)
            {
                _scrollViewer.ScrollToTop();
            }
        }

        /// <summary>
        /// Threshold variant for tiles: it loads down once the part of the extent from the offset
        /// onward is under 45% of it (extent 1000 at offset 600 leaves 400 &lt; 450). It loads up
        /// once that part is over 60% (offset 300 leaves 700 &gt; 600).
        /// </summary>
        private void ScrollTileView(ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.ExtentHeight - e.VerticalOffset < e.ExtentHeight * 0.45 && LoadCommand != null)
            {
                LoadCommand.Execute(SCROLL_DOWN);
            }
            if (e.VerticalChange < 0 && e.ExtentHeight - e.VerticalOffset > e.ExtentHeight * 0.6 && LoadCommand != null)
            {
                LoadCommand.Execute(SCROLL_UP);
            }
        }

        /// <summary>
        /// Threshold variant for lists at 20% and 80%. After a downward load it jumps to a third of
        /// the scrollable height when not on the last page and IsLoadedEnough is already set;
        /// otherwise it only sets IsLoadedEnough. After an upward load it jumps to ScrollableHeight
        /// / 1.45, e.g. 1000 for 1450.
        /// </summary>
        private void ScrollListView(ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.ExtentHeight - e.VerticalOffset < e.ExtentHeight * 0.2 && LoadCommand != null)
            {
                LoadCommand.Execute(SCROLL_DOWN);

                if (!IsLastPage && IsLoadedEnough)
                {
                    double offset = (_scrollViewer.ScrollableHeight) / 3;

                    _scrollViewer.ScrollToVerticalOffset(offset);
                }

                else
                {
                    IsLoadedEnough = true;
                }
            }

            if (e.VerticalChange < 0 && e.ExtentHeight - e.VerticalOffset > e.ExtentHeight * 0.8 && LoadCommand != null)
            {
                LoadCommand.Execute(SCROLL_UP);

                if (!IsFirstPage)
                {
                    double offset = (_scrollViewer.ScrollableHeight) / 1.45;

                    _scrollViewer.ScrollToVerticalOffset(offset);
                }
            }
        }
    }
}
