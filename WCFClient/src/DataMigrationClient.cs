/*
 * Duplex client for the data migration service. It registers its guid with the service as soon as
 * it is built, and later removes that entry and closes the channel.
 */
using System;
using System.ServiceModel;
using DataMigrationWCFService;
using ZenmeRex.Logger;

namespace WCFClient
{
    public class DataMigrationClient : DuplexClientBase<IDataMigrationService>
    {
        public DataMigrationClient(InstanceContext context, string guid)
            : base(context)
        {
            // Registering inside the constructor means an unreachable service makes construction
            // itself throw, which is what the wrapper's catch blocks around creation rely on.
            RegisterCallack(guid);
        }

        public void RegisterCallack(string guid)
        {
            Channel.RegisterCallack(guid);
        }

        public void CloseAndDisposeClient(string guid)
        {
            ICommunicationObject channel = null;
            try
            {
                Channel.RemoveClientEntry(guid);
                channel = Channel as ICommunicationObject;
                channel?.Close();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception In CloseAndDisposeClient", ex);
                // Abort is used after a failed Close because a channel that failed to close cannot
                // be closed gracefully again.
                channel?.Abort();
            }
        }
        public void ReRunDataMigration()
        {
            Channel.PerformDataMigration();
        }
    }
}
