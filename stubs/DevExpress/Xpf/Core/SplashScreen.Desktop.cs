// Stand-in for DevExpress.Xpf.Core's splash screen and theme switches (DevExpress not served): the
// splash window shown with a view model until closed, and the theme settings the start sets.
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Core
{
    public partial class SplashScreenWindow : Window
    {
    }

    public partial class SplashScreenManager
    {
        private static readonly List<SplashScreenManager> Shown = new List<SplashScreenManager>();
        private readonly Func<object> _createSplashScreen;
        private Window _window;

        private SplashScreenManager(Func<object> createSplashScreen, DXSplashScreenViewModel viewModel)
        {
            _createSplashScreen = createSplashScreen;
            ViewModel = viewModel;
        }

        public DXSplashScreenViewModel ViewModel { get; }

        public static SplashScreenManager Create(Func<object> createSplashScreen, DXSplashScreenViewModel viewModel = null)
        {
            return new SplashScreenManager(createSplashScreen, viewModel ?? new DXSplashScreenViewModel());
        }

        /// <summary>Shows the splash window with the view model as its DataContext until Close or CloseAll.</summary>
        public void ShowOnStartup(bool autoClose = true)
        {
            _window = _createSplashScreen() as Window;
            if (_window != null)
            {
                _window.DataContext = ViewModel;
                _window.Show();
            }
            lock (Shown)
            {
                Shown.Add(this);
            }
        }

        public void Close()
        {
            _window?.Close();
            _window = null;
            lock (Shown)
            {
                Shown.Remove(this);
            }
        }

        public static void CloseAll()
        {
            List<SplashScreenManager> shown;
            lock (Shown)
            {
                shown = new List<SplashScreenManager>(Shown);
            }
            shown.ForEach(s => s.Close());
        }
    }

    public static partial class ApplicationThemeHelper
    {
        public static bool UseLegacyDefaultTheme { get; set; }

        /// <summary>Takes the theme name in effect; without theme resources it keeps the name set, or the default.</summary>
        public static void UpdateApplicationThemeName()
        {
            if (string.IsNullOrEmpty(ApplicationThemeName))
            {
                ApplicationThemeName = Theme.Office2016White.Name;
            }
        }
    }
}
