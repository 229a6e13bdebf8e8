/*
 * Describes one measurement detail on top of the shared base data: the header and asset it belongs
 * to, its capture date and its comments.
 */
using System;

namespace ZenmeRex.ModelEntities.BaseMeasurementData
{
    public interface IBaseMeasurementDetail : IZenmeRexBaseData
    {
        string MeasurementDetailId { get; set; }
        string MeasurementHeaderId { get; set; }
        DateTime CaptureDate { get; set; }
        string Comments { get; set; }
        string AssetId { get; set; }
        string AssetDescription { get; set; }
        string AssetContainerDescription { get; set; }
        /// <summary>
        /// A plain int; this interface sets no range or limit for it.
        /// </summary>
        int UploadRetryCount { get; set; }
    }
}
