/*
 * Grid control that turns scrolling into paging requests. Once its template is applied, it hooks
 * the first ScrollViewer in its visual tree. When that viewer is scrolled right to the bottom or
 * top, it runs LoadCommand with "DOWN" or "UP". The IsLastPage and IsFirstPage properties, set
 * from outside, block the request at each end. The code here reads only LoadCommand and those two
 * flags; the other dependency properties are held for binding. No request can be raised until
 * OnApplyTemplate has found a viewer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using ZenmeRex.UserControls.Helpers;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Grid that asks its view model for the next or previous page when scrolled to the bottom or
    /// top.
    /// </summary>
    public class DevExpressGridControlExtended : GridControl
    {
        /// <summary>
        /// Viewer whose ScrollChanged is handled; it is null until OnApplyTemplate finds one, and
        /// while it is null no page loads are raised.
        /// </summary>
        private ScrollViewer _scrollViewer;

        /// <summary>
        /// All properties here are registered without metadata, so they default to null, false or 0
        /// and have no change callbacks; with both end flags false, loads are allowed in both
        /// directions.
        /// </summary>
        public static readonly DependencyProperty UpdatePageCommandProperty = DependencyProperty.Register(
            "UpdatePageCommand", typeof(ICommand), typeof(DevExpressGridControlExtended));

        public static readonly DependencyProperty LoadCommandProperty = DependencyProperty.Register(
            "LoadCommand", typeof(ICommand), typeof(DevExpressGridControlExtended));

        public static readonly DependencyProperty IsFirstPageProperty = DependencyProperty.Register(
            "IsFirstPage", typeof(bool), typeof(DevExpressGridControlExtended));

        public static readonly DependencyProperty IsLastPageProperty = DependencyProperty.Register(
            "IsLastPage", typeof(bool), typeof(DevExpressGridControlExtended));

        public static readonly DependencyProperty IsLoadedEnoughProperty = DependencyProperty.Register(
            "IsLoadedEnough", typeof(bool), typeof(DevExpressGridControlExtended));

        public static readonly DependencyProperty PageMoveProperty = DependencyProperty.Register(
            "PageMove", typeof(int), typeof(DevExpressGridControlExtended));

        public static readonly DependencyProperty LoadNextSetProperty = DependencyProperty.Register(
            "LoadNextSet", typeof(bool), typeof(DevExpressGridControlExtended));

        /// <summary>
        /// ScrollChanged also fires when only the extent or viewport changes, with VerticalChange
        /// 0, which matches neither branch. Example: with ScrollableHeight 500, an offset moving
        /// from 480 to 500 gives VerticalChange 20 and runs "DOWN", but stopping at 499.5 runs
        /// nothing, since the test is exact equality.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Fires only at the exact ends and only when moving toward them, so scrolling back
            // from an edge does not reload.
            if (e.VerticalChange > 0 && _scrollViewer.VerticalOffset == _scrollViewer.ScrollableHeight)
            {
                if (!IsLastPage)
                {
                    // The command gets "DOWN" or "UP"; the IsLastPage and IsFirstPage flags stop
                    // requests past the ends.
                    LoadCommand?.Execute("DOWN");
                }
            }
            else if (e.VerticalChange < 0 && _scrollViewer.VerticalOffset == 0)
            {
                if (!IsFirstPage)
                {
                    // The null-conditional call does nothing when no command is bound, and
                    // CanExecute is not checked before Execute.
                    LoadCommand?.Execute("UP");
                }
            }
        }

        public DevExpressGridControlExtended()
        {
        }

        public ICommand UpdatePageCommand
        {
            get { return (ICommand)GetValue(UpdatePageCommandProperty); }
            set { SetValue(UpdatePageCommandProperty, value); }
        }

        public ICommand LoadCommand
        {
            get { return (ICommand)GetValue(LoadCommandProperty); }
            set { SetValue(LoadCommandProperty, value); }
        }

        public bool IsFirstPage
        {
            get => (bool)GetValue(IsFirstPageProperty);
            set => SetValue(IsFirstPageProperty, value);
        }

        public bool IsLastPage
        {
            get => (bool)GetValue(IsLastPageProperty);
            set => SetValue(IsLastPageProperty, value);
        }

        public bool IsLoadedEnough
        {
            get => (bool)GetValue(IsLoadedEnoughProperty);
            set => SetValue(IsLoadedEnoughProperty, value);
        }

        public int PageMove
        {
            get => (int)GetValue(PageMoveProperty);
            set => SetValue(PageMoveProperty, value);
        }

        public bool LoadNextSet
        {
            get => (bool)GetValue(LoadNextSetProperty);
            set => SetValue(LoadNextSetProperty, value);
        }

        /// <summary>
        /// Setting this changes which viewer the handler reads offsets from and which one the next
        /// OnApplyTemplate unhooks, but it adds or removes no handler itself.
        /// </summary>
        public ScrollViewer ScrollViewer
        {
            get => _scrollViewer;
            set => _scrollViewer = value;
        }

        public override void OnApplyTemplate()
        {
            // The base call runs first so the template's visual tree exists before it is searched.
            base.OnApplyTemplate();
            // Unhooks the old scroll viewer so a reapplied template does not raise loads twice.
            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
            }

            // Takes the first ScrollViewer in the visual tree, found depth first.
            _scrollViewer = this.GetDescendantByType<ScrollViewer>();

            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
            }
        }
    }
}
