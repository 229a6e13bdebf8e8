namespace ZenmeRex.Desktop.Views
{
    using Microsoft.Win32;
    using System;
    using System.Windows;
    using ViewModels;

    /// <summary>
    /// Interaction logic for WebUpdate.xaml
    /// </summary>
    public partial class WebUpdateView
    {
        #region Constructors

        /// <summary>
        /// Constructor for end user permission to update
        /// </summary>
        public WebUpdateView(WebUpdateViewModel viewModel)
            : base(viewModel)
        { 
            InitializeComponent();
            // SystemEvents is static, so this subscription keeps the window reachable and keeps
            // resizing it until it is removed.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            //setting window size
            AdjustWindowSize();
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            AdjustWindowSize();
        }

        /// <summary>
        /// set Web Update window width and height according to Screen width and height Dynamically
        /// </summary>
        private void AdjustWindowSize()
        {

            //Setting width and height dynamically
            var screenWidth = SystemParameters.PrimaryScreenWidth;
            var screenHeight = SystemParameters.PrimaryScreenHeight;
            // The grid and text box are sized directly, not the window; on a 1920x1080 screen both
            // are 1152 wide and the text box is 432 high.
            popUpGrid.Width = screenWidth * 0.6;
            tbRichTextBox.Width = screenWidth * 0.6;
            tbRichTextBox.Height = screenHeight * 0.4;
            // WindowStartupLocation only matters before the window is first shown; when this runs
            // after a display change it does not move the window.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner; //Positiong web update window at the center of the parent window
        }

        #endregion
    }
}
