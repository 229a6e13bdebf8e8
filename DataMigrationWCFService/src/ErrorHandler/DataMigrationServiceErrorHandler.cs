/*
 * Routes unhandled exceptions from the service's operations to the log through WCF's error-handler
 * pipeline. ErrorHandlerAttribute is a service behavior: it builds the given handler type with its
 * parameterless constructor and adds it to each channel dispatcher of the host.
 */
using ZenmeRex.Logger;
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace DataMigrationWCFService.ErrorHandler
{
	public class DataMigrationServiceErrorHandler : IErrorHandler
	{
		/// <summary>
		/// Returning true tells WCF the error is handled, so the session and instance context are
		/// not aborted.
		/// </summary>
		public bool HandleError(Exception error)
		{
			ZenmeRexLogger.Logger.LogException("[DataMigrationServiceError] Unmanaged Exception handled. Details\n", error);
			return true;
		}

		/// <summary>
		/// Only logs; fault is left as passed in.
		/// </summary>
		public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
		{
			ZenmeRexLogger.Logger.LogException("[DataMigrationServiceError] Unmanaged Exception handled. Details\n", error);
		}
	}

	public class ErrorHandlerAttribute : Attribute, IServiceBehavior
	{
		readonly Type errorHandlerType;
		public ErrorHandlerAttribute(Type errorHandlerType)
		{
			this.errorHandlerType = errorHandlerType;
		}
		#region IServiceBehavior Members

		void IServiceBehavior.Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) { }
		void IServiceBehavior.AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters) { }
		void IServiceBehavior.ApplyDispatchBehavior(
		   ServiceDescription serviceDescription,
		   ServiceHostBase serviceHostBase)
		{
			IErrorHandler errorHandler = null;
			try
			{
				errorHandler = (IErrorHandler)Activator.CreateInstance(errorHandlerType);
			}
			catch (MissingMethodException) { }
			catch (InvalidCastException) { }
			// Every dispatcher receives the same handler instance.
			foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
			{
				ChannelDispatcher channelDispatcher = channelDispatcherBase as ChannelDispatcher;
				channelDispatcher.ErrorHandlers.Add(errorHandler);
			}
		}

		#endregion
	}
}
