/*
 * Lets the .NET installer tools install this process as a Windows service running under
 * LocalSystem.
 */
using System.ComponentModel;
using System.Configuration.Install;

namespace ExistingMeasurementSyncService
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}
