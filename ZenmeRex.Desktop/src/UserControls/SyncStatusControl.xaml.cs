/*
 * Creates a SyncStatusViewModel as the control's data context and disposes it when the containing
 * window starts closing. The window hook is attached on Loaded, once the control sits in the
 * visual tree.
 */
using System.Windows.Controls;
using System.Windows;
using ZenmeRex.Desktop.ViewModels;
using System.ComponentModel;
using System.Windows.Threading;

namespace ZenmeRex.Desktop.UserControls
{
    public partial class SyncStatusControl:UserControl
    {
        #region Private Members

        /// <summary>
        /// Owned by this control: created in the constructor, disposed on window close.
        /// </summary>
        SyncStatusViewModel viewmodel;

        #endregion Private Members

        #region Constructor

        public SyncStatusControl()
        {
            this.InitializeComponent();
            this.Loaded += SyncStatusControl_Loaded;
            viewmodel = new SyncStatusViewModel();
            this.DataContext = viewmodel;
        }

        #endregion Constructor.

        #region Private method

        private void SyncStatusControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Returns null outside a window; then no closing hook is attached.
            Window win = Window.GetWindow(this);
            if (win != null)
            {
                win.Closing += window_Closing;
            }
        }
        private void window_Closing(object sender, CancelEventArgs e)
        {
            viewmodel?.Dispose();
        }

        #endregion Private method
    }
}
