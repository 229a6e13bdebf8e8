using System.ServiceProcess;

namespace DesktopSyncService
{
    static class Program
    {
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] {
            new SyncService()
            });
        }
    }
}
