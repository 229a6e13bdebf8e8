/*
 * WCF error hook that logs every exception it sees in both ProvideFault and HandleError, leaving
 * the fault message unchanged.
 */
using ZenmeRex.Logger;
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace MeasurementImportWcfService.ErrorHandler.Default
{
    public class MeasurementImportServiceErrorHandler : IErrorHandler
    {
        public bool HandleError(Exception error)
        {
            ZenmeRexLogger.Logger.LogException("[ImportWcfServiceError]Un managed Exception handled. Details\n",error);
            // Returning true tells WCF the error is handled.
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            ZenmeRexLogger.Logger.LogException("[ImportWcfServiceError]Un managed Exception handled. Details\n", error);
        }
    }
}
