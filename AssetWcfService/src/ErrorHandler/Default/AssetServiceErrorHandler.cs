/*
 * Logs exceptions that escape the service's operations. The attribute below is a service behavior:
 * when the host applies dispatch behaviors, it creates an instance of the given handler type and
 * adds it to every channel dispatcher of the host.
 */
using System;
using ZenmeRex.Logger;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Collections.ObjectModel;

namespace AssetWcfService.ErrorHandler.Default
{
    public class AssetServiceErrorHandler: IErrorHandler
    {
        /// <summary>
        /// Returning true tells WCF the error is handled, so it does not abort the session and
        /// instance context.
        /// </summary>
        public bool HandleError(Exception error)
        {
            ZenmeRexLogger.Logger.LogException(message: $"[AssetWcfServiceError]Un managed Exception handled. Details\n", exception: error);
            return true;
        }

        /// <summary>
        /// Logs the exception and leaves the fault message as it was passed in; WCF calls this
        /// before HandleError, so an exception that reaches both is logged twice.
        /// </summary>
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            ZenmeRexLogger.Logger.LogException(message: $"[AssetWcfServiceError]Un managed Exception handled. Details\n", exception: error);
        }
    }

    /// <summary>  
    /// The windows service error handler attribute class.  
    /// </summary>  
    public class ErrorHandlerAttribute : Attribute, IServiceBehavior
    {
        private readonly Type _errorHandlerType;
        /// <summary>  
        /// Initializes a new instance of the <see cref="ErrorHandlerAttribute"/> class.  
        /// </summary>  
        /// <param name="errorHandlerType">Type of ErrorHandler.</param> 
        public ErrorHandlerAttribute(Type errorHandlerType)
        {
            _errorHandlerType = errorHandlerType;
        }

        void IServiceBehavior.Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        void IServiceBehavior.AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        void IServiceBehavior.ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // Initialize your error handler  
            IErrorHandler errorHandler = null;
            try
            {
                // CreateInstance needs a public parameterless constructor, or it throws
                // MissingMethodException; a type that does not implement IErrorHandler fails the
                // cast with InvalidCastException. Both are caught, which leaves errorHandler null.
                errorHandler = (IErrorHandler)Activator.CreateInstance(_errorHandlerType);
            }
            catch (MissingMethodException)
            {
            }
            catch (InvalidCastException)
            {
            }

            //Force iterate through all dispatchers
            foreach (var dispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                // Dispatchers that are not ChannelDispatcher instances come out of the as cast as
                // null.
                var dispatcher = dispatcherBase as ChannelDispatcher;
                //Add your handler  
                dispatcher.ErrorHandlers.Add(errorHandler);
            }
        }
    }
}
