/*
 * Duplex client for the measurement import service. Constructing it registers the guid, Sum passes
 * straight through, and CloseAndDisposeClient removes the guid's entry before closing the channel.
 */
using System;
using System.ServiceModel;
using MeasurementImportWcfService;
using ZenmeRex.Logger;
using MeasurementImportWcfService.CallBack.Default;

namespace WCFClient
{
    public class WcfClientClass : DuplexClientBase<IMeasurementImportService>
    {

        public WcfClientClass(InstanceContext context, string guid)
            : base(context)
        {
            // Called from the constructor so that an unreachable endpoint surfaces as an exception
            // from new, which the wrapper catches.
            RegisterCallack(guid);
        }

        public void RegisterCallack(string guid)
        {
            Channel.RegisterCallack(guid);
        }

        public int Sum(int x, int y)
        {
            return Channel.Sum(x, y);
        }

        public void CloseAndDisposeClient(string guid)
        {
            ICommunicationObject channel = null;
            // Close is tried first, and any failure aborts the channel instead. If
            // RemoveClientEntry itself throws, channel is still null, so Abort is skipped and only
            // the log entry remains.
            try
            {
                Channel.RemoveClientEntry(guid);
                channel = Channel as ICommunicationObject;
                channel?.Close();
            }
            catch (CommunicationException ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception In CloseAndDisposeClient: CommunicationException", ex);
                channel?.Abort();
            }
            catch (TimeoutException ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception In CloseAndDisposeClient: TimeoutException", ex);
                channel?.Abort();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception In CloseAndDisposeClient: Exception", ex);
                channel?.Abort();
            }
        }
    }
}
