using System;
using System.Threading;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;

namespace FenlaZaSyncConsole
{
    class Program
    {
        protected Program()
        {
        }

        /// <summary>
        /// Runs the Thermal sync, then waits for a key so the console stays open after it ends or
        /// after "Error" is printed.
        /// </summary>
        static void Main(string[] args)
        {
            // The sync and asset tasks wait inside pool threads (sleep loops); a pool that starts
            // with one thread a core (Mono grows it slowly) runs the start's 5 s server check too
            // late, and the uploads then take the cloud for offline.
            ThreadPool.SetMinThreads(64, 64);
            CloudSyncServiceDebug cloudSyncServiceDebug = new CloudSyncServiceDebug();
            cloudSyncServiceDebug.StartSyncronize(SynchronizeType.Thermal);
            Console.ReadKey();
        }

    }

    /// <summary>
    /// Values 0 to 7. Thermal and Cnx are handled the same way in StartSyncronize.
    /// </summary>
    public enum SynchronizeType
    {
        Thermal = 0,
        Cnx = 1,
        Asset = 2,
        MappedAsset = 3,
        CNXReading = 4,
        AssetContainerUpload = 5,
        AssetUpload = 6,
        Report = 7
    }


}
