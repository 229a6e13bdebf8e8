using System.ServiceProcess;
using System.Threading;

namespace DesktopSyncService
{
    static class Program
    {
        static void Main()
        {
            // The sync and asset tasks wait inside pool threads (sleep loops); a pool that starts
            // with one thread a core (Mono grows it slowly) runs the start's 5 s server check too
            // late, and the uploads then take the cloud for offline.
            ThreadPool.SetMinThreads(64, 64);
            ServiceBase.Run(new ServiceBase[] {
            new SyncService()
            });
        }
    }
}
