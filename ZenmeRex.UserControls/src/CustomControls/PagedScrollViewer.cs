/*
 * Keeps a PageNumber in step with the vertical scroll position. Once loaded it hooks the
 * template's vertical scroll bar and turns each scroll into a page number. A change of PageNumber
 * from any source scrolls to that page through the property callback. The automation peer class
 * reports the viewer to UI automation as a control element with class name "PagedScrollViewer".
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Class to customize the scroll viewer, currently not used
    /// </summary>
    public class PagedScrollViewer : ScrollViewer
    {
        public static DependencyProperty PageNumberProperty;
        public static DependencyProperty TotalPagesProperty;
        public static DependencyProperty PageHeightProperty;
        /// <summary>
        /// Last page number written by the scroll handler; PageNumber is only set when the computed
        /// number differs from it.
        /// </summary>
        private int lastSelectedPageNumber = 0;

        static PagedScrollViewer()
        {
            // PageNumber starts at 1; TotalPages and PageHeight start at 0 until set.
            var pageNumberMetaData = new PropertyMetadata(1, new PropertyChangedCallback(OnPageNumberChanged));
            PageNumberProperty = DependencyProperty.Register("PageNumber", typeof(int), typeof(PagedScrollViewer), pageNumberMetaData);
            TotalPagesProperty = DependencyProperty.Register("TotalPages", typeof(int), typeof(PagedScrollViewer));
            PageHeightProperty = DependencyProperty.Register("PageHeight", typeof(double), typeof(PagedScrollViewer));
        }

        public PagedScrollViewer()
        {
            this.Loaded += new RoutedEventHandler(PagedScrollViewer_Loaded);
        }

        private void PagedScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer != null)
            {

                var verticalScrollBar = scrollViewer.Template.FindName("PART_VerticalScrollBar", scrollViewer) as ScrollBar;
                if (verticalScrollBar != null)
                {
                    verticalScrollBar.ValueChanged += (dsender, eargs) =>
                    {
                        // The viewport height beyond one page is added to the offset before
                        // scaling to pages, and the cast truncates. ActualHeight 500, PageHeight
                        // 400, offset 900, extent 2000 and 4 pages give (100 + 900) / 2000 * 4 =
                        // 2.
                        var pageNumber = (int)System.Math.Round((System.Math.Max((this.ActualHeight - PageHeight), 0) + scrollViewer.VerticalOffset) / scrollViewer.ExtentHeight * TotalPages, 3);
                        if (lastSelectedPageNumber != pageNumber)
                        {
                            // Setting PageNumber here also fires OnPageNumberChanged, so crossing
                            // into a new page scrolls the view to that page's start offset.
                            PageNumber = pageNumber;
                            lastSelectedPageNumber = pageNumber;
                        }
                    };
                }
            }
        }

        private void ChangeScrollOffset(int value)
        {
            // Inverse of the scroll handler's formula; it reads the PageNumber property rather
            // than the argument. Page 2 of 4 with extent 2000 and the same extra 100 gives 2 / 4 *
            // 2000 - 100 = 900.
            double verticalOffset = (PageNumber / (double)TotalPages) * ExtentHeight - System.Math.Max(this.ActualHeight - PageHeight, 0);
            ScrollToVerticalOffset(verticalOffset);
        }

        private static void OnPageNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scrollViewer = d as PagedScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ChangeScrollOffset((int)e.NewValue);
            }
        }

        public int TotalPages
        {
            get
            {
                return (int)this.GetValue(TotalPagesProperty);
            }
            set
            {
                this.SetValue(TotalPagesProperty, value);
            }
        }

        public int PageNumber
        {
            get
            {
                return (int)this.GetValue(PageNumberProperty);
            }
            set
            {
                this.SetValue(PageNumberProperty, value);
            }
        }

        public double PageHeight
        {
            get
            {
                return (double)this.GetValue(PageHeightProperty);
            }
            set
            {
                this.SetValue(PageHeightProperty, value);
            }
        }
    }

    public class DragDropItemsControlAutomationPeer : ScrollViewerAutomationPeer
    {
        public DragDropItemsControlAutomationPeer(PagedScrollViewer owner)
             : base(owner)
        {
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            return base.GetChildrenCore();
        }

        protected override bool IsControlElementCore()
        {
            return true;
        }

        protected override string GetClassNameCore()
        {
            return "PagedScrollViewer";
        }
    }
}
