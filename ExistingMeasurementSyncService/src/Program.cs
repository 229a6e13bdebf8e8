using System.ServiceProcess;

namespace ExistingMeasurementSyncService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // Hands control to the service control manager; this only works when run as an
            // installed service.
            ServiceBase.Run(new ExistingMeasurementSync());
        }
    }
}
