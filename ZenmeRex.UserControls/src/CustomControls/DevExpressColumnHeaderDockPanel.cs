/*
 * Lays out a DevExpress grid column header. Every child except the sort indicator is stretched
 * over the whole header. The sort indicator is then placed to the right of the caption, at an
 * offset estimated from the caption's character count. IsDocked picks out the sort indicator
 * alone, and ArrangeLeft places it.
 */
using System;
using System.Linq;
using System.Windows;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Class to customize the Header column of Dev Express controls
    /// </summary>
    public class DevExpressColumnHeaderDockPanel : DevExpress.Xpf.Grid.ColumnHeaderDockPanel
    {

        private new bool IsDocked(UIElement element)
        {
            return element == this.SortIndicator;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var left = base.ContentMargin.Left;
            var right = base.ContentMargin.Right;

            // Height available inside the top and bottom content margins, clamped so it never goes
            // negative.
            var height = Math.Max(0.0, finalSize.Height - (base.ContentMargin.Top + base.ContentMargin.Bottom));
            foreach (UIElement child in base.Children)
            {
                if (!IsDocked(child))
                {
                    child.Arrange(new Rect(0.0, 0.0, finalSize.Width, finalSize.Height));
                }
            }
            if (this.SortIndicator != null)
            {
                ArrangeLeft(this.SortIndicator, finalSize.Width - this.SortIndicator.DesiredSize.Width, height);
            }
            return finalSize;
        }

        private double ArrangeLeft(UIElement element, double left, double height)
        {
            var column = (DevExpress.Xpf.Grid.ColumnBase)((FrameworkElement)element).DataContext;
            var caption = column.ActualColumnChooserHeaderCaption;

            var strlen = caption.ToString().Length;
            // The element's DataContext must be a ColumnBase. The caption sets x at 9 units per
            // character, so "Name" puts the indicator at x = 36, and the arranged height is the
            // margin-reduced height plus 5.
            element.Arrange(new Rect(strlen * 9, base.ContentMargin.Top, element.DesiredSize.Width, height + 5));
            return left + element.DesiredSize.Width;
        }
    }
}
