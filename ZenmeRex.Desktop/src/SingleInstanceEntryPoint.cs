/*
 * Starts the desktop app. Main first waits while an update marker file in the shared documents
 * folder exists, sets the legacy DevExpress theme, then hands control to a single-instance manager
 * built on the Visual Basic application framework. The manager's startup override shows a splash
 * screen and runs the WPF App on the same thread, while a later launch activates the running App
 * instead. After Run returns, Main calls the App's exit handler and ends the process.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Microsoft.VisualBasic.ApplicationServices;
using System.IO;
using DevExpress.Xpf.Core;
using ZenmeRex.Logger;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.Views;
using DevExpress.Mvvm;
using System.Threading;
using ZenmeRex.Language;

using SciChart.Charting.Visuals;

namespace ZenmeRex.Desktop
{
    public class SingleInstanceEntryPoint
    {
        private const string SELMETRA = "Selmetra";
        private const string ZENMEREX = "ZenmeRex";
        private const string SLIM_UPDATE_DAT = "slimupdate.dat";

        [STAThread]
        public static void Main(string[] args)
        {
            // The marker file sits under CommonDocuments, then Selmetra, then ZenmeRex.
            string slimupdateFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), SELMETRA, ZENMEREX, SLIM_UPDATE_DAT);

            // If the slim upadte file exists, the app will wait 2 seconds for 3 times before exiting.
            // This period of time can be used for the app updater to update / uninstall the app.
            for (int ctr = 0; ctr < 3; ctr++)
            {
                // There are three checks with a 2000 ms sleep after each failed one, so the wait
                // is at most about 6 seconds, and startup continues even if the file is still
                // there.
                if (!File.Exists(slimupdateFilePath))
                    break;
                else
                    Thread.Sleep(2000);
            }

            DevExpress.Xpf.Core.ApplicationThemeHelper.UseLegacyDefaultTheme = true;


            SingleInstanceManager manager = new SingleInstanceManager();
            // Run blocks until OnStartup returns, which only happens after App.Run ends.
            manager.Run(args);
            // In a launch that was forwarded to an already running instance, OnStartup never runs,
            // so Application stays null.
            if (manager.Application != null)
                manager.Application.Application_Exit(manager.Application, null);
            Environment.Exit(0);
        }
    }

    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        App _application;

        public App Application
        {
            get { return _application; }
        }

        public SingleInstanceManager()
        {
            SciChartSurface.SetRuntimeLicenseKey("YOUR_SCICHART_RUNTIME_LICENSE_KEY");

            // With this set, a second launch signals the first process, which then gets
            // OnStartupNextInstance.
            this.IsSingleInstance = true;
        }

        protected override bool OnStartup(StartupEventArgs eventArgs)
        {
            ZenmeRexLogger.Logger.LogDebug("[AppLaunch] Application Started");            

            SplashScreenViewModel splashScreenDM = SplashScreenViewModel.Instance;
            splashScreenDM.Status = LanguageLookup.GetString("INITIALIZING");
            splashScreenDM.Progress = 10;

            // The splash screen is bound to the shared view model, so later Status and Progress
            // changes show on it.
            SplashScreenManager splashScreenManager = SplashScreenManager.Create(() => new SplashScreenControl(), splashScreenDM);
            splashScreenManager.ShowOnStartup(false);

            ZenmeRexLogger.Logger.LogDebug("[AppLaunch] SplashScreen Started");

            ZenmeRexLogger.Logger.LogDebug("[AppLaunch] Before InitializeComponent");

            // Load our Application object and run it
            _application = new App();            
            _application.InitializeComponent();
            ZenmeRexLogger.Logger.LogDebug("[AppLaunch] After InitializeComponent");
            // Returning false afterwards stops the framework from starting its own message loop
            // once the WPF app has closed.
            _application.Run();
            return false;
        }

        protected override void OnStartupNextInstance(Microsoft.VisualBasic.ApplicationServices.StartupNextInstanceEventArgs eventArgs)
        {
            // A second launch can arrive before _application is assigned, so the null check skips
            // activation then.
            if (_application != null)
            {
                _application.ActivateApplication();
            }
        }
    }
}
