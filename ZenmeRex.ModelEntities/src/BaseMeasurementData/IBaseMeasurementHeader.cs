/*
 * Describes a measurement header on top of the shared base data: the user and capture mode, the
 * group it belongs to, its type and test, and its links to work order, test point, device and
 * asset.
 */
using ZenmeRex.ModelEntities.Measurements;

using System;

namespace ZenmeRex.ModelEntities.BaseMeasurementData
{
    public interface IBaseMeasurementHeader : IZenmeRexBaseData
    {
        string MeasurementHeaderId { get; set; }
        string UserAccountId { get; set; }
        DateTime CaptureDate { get; set; }
        string CaptureModeId { get; set; }
        string MeasurementGroupId { get; set; }
        /// <summary>
        /// A stored count rather than one derived from a list.
        /// </summary>
        int MeasurementDetailCount { get; set; }
        IMeasurementType MeasurementType { get; set; }
        /// <summary>
        /// Held alongside the MeasurementType object; nothing here keeps the two matched.
        /// </summary>
        string MeasTypeId { get; set; }
        string MeasTestId { get; set; }
        string WorkOrderId { get; set; }
        string TestPointId { get; set; }
        string DeviceId { get; set; }
        /// <summary>
        /// Nullable, so a header may have no phase number.
        /// </summary>
        short? PhaseNum { get; set; }
        string AssetId { get; set; }
        string AssetDescription { get; set; }
        string AssetContainerDescription { get; set; }
    }
}
