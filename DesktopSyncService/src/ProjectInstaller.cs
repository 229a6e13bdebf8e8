/*
 * Registers the executable as an automatically starting service named SyncService under
 * LocalSystem, so no user name or password is needed, and starts it once installation finishes.
 * RunInstaller(true) lets install tools find this class.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace DesktopSyncService
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller SyncService;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        private void ProjectInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
            // Looks the service up by name, so this string must match the ServiceName set in
            // InitializeComponent.
            var service = new ServiceController("SyncService");
            service.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.SyncService = new ServiceInstaller();
            this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            this.SyncService.ServiceName = "SyncService";
            this.SyncService.StartType = ServiceStartMode.Automatic;
            this.AfterInstall += new InstallEventHandler(this.ProjectInstaller_AfterInstall);
            this.Installers.AddRange(new Installer[] {
            this.serviceProcessInstaller1,
            this.SyncService});
        }
    }
}
