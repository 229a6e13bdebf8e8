/*
 * Describes a measurement header that ties a capture to its type, user, device, work order, test,
 * test point and group, and owns a read-only list of IMeasurementDetail records.
 */
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements
{
	public interface IMeasurementHeader
	{
		string MeasHeaderId { get; set; }

		string MeasTypeId { get; set; }

		string UserAccountId { get; set; }

		DateTime CaptureDate { get; set; }

		string CaptureModeId { get; set; }

		string MeasTestId { get; set; }

		string WorkOrderId { get; set; }

		string TestPointId { get; set; }

		string DeviceId { get; set; }

		string MeasGroupId { get; set; }

		short? PhaseNum { get; set; }

		DateTime CreatedDate { get; set; }

		DateTime ModifiedDate { get; set; }

		IList<IMeasurementDetail> MeasurementDetails { get; }

		IMeasurementType MeasurementType { get; set; }

		/// <summary>
		/// Settable on its own; the interface does not tie this count to the size of
		/// MeasurementDetails.
		/// </summary>
		int MeasurementDetailCount { get; set; }

		string ObjectStatusId { get; set; }

		ObjectStatus ObjectStatus { get; set; }

	    LocalDataStatus DataStatus { get; set; }

	    string AssetId { get; set; }

	    string AssetDescription { get; set; }

	    string AssetContainerDescription { get; set; }

	    /// <summary>
	    /// Details are added through this method because the list has no setter; the meaning of the
	    /// returned int is defined by the implementation.
	    /// </summary>
	    int AddMeasurementDetails(IEnumerable<IMeasurementDetail> list);
	}
}
