/*
 * Defines the duplex contract. Clients register and remove a callback by guid, can ask for a
 * migration run, and receive progress through IDataMigrationServiceCallBack.
 */
using DataMigrationWCFService.CallBack;
using DataMigrationWCFService.CallBack.Interface;
using System;
using System.ServiceModel;

namespace DataMigrationWCFService
{
	[ServiceContract(CallbackContract = typeof(IDataMigrationServiceCallBack))]
	public interface IDataMigrationService : IDisposable
	{
		[OperationContract]
		void RegisterCallack(string guid);

		[OperationContract]
		void RemoveClientEntry(string guid);

		[OperationContract]
		void PerformDataMigration();
	}
}
