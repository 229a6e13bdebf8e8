using DataMigrationWCFService.CallBack.Interface;
using System;
using System.Runtime.Serialization;

namespace DataMigrationWCFService.CallBack
{
	[DataContract]
	public class DataMigrationCallBackEntity
	{
		[DataMember]
		public int TotalCount { get; set; }

		[DataMember]
		public int CurrentCount { get; set; }

		[DataMember]
		public OperationStatus OperationStatus { get; set; }

		/// <summary>
		/// A fresh entity reports Idle with both counts at 0, which is what is sent after a failed
		/// run.
		/// </summary>
		public DataMigrationCallBackEntity()
		{
			OperationStatus = OperationStatus.Idle;
			TotalCount = CurrentCount = 0;
		}
	}

	[DataContract]
	public enum OperationStatus
	{
		[EnumMember]
		InProgress,
		[EnumMember]
		Idle,
		[EnumMember]
		Failed
	}

	public class DataMigrationServiceCallBack : IDataMigrationServiceCallBack
	{
		public event EventHandler<DataMigrationCallBackEntity> DataMigrationProgressEvent;

		public void OnCallback(DataMigrationCallBackEntity entity)
		{
			// This is to check if the UI Application is still running or not.
			// If the Application is closed then the event will be null..
			DataMigrationProgressEvent?.Invoke(this, entity);
		}
	}
}
