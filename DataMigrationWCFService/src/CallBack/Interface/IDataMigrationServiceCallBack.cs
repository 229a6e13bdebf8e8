using DataMigrationWCFService.CallBack;
using System;
using System.ServiceModel;

namespace DataMigrationWCFService.CallBack.Interface
{
	public interface IDataMigrationServiceCallBack
	{
		/// <summary>
		/// One-way, so the service does not wait for the client to handle each progress update.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnCallback(DataMigrationCallBackEntity entity);

		// Hooking the event to a function/method has to be done in the client side.
		event EventHandler<DataMigrationCallBackEntity> DataMigrationProgressEvent;
	}
}
