using ZenmeRex.ModelEntities.BaseMeasurementData;
using System;

namespace ZenmeRex.ModelEntities.BaseMeasurementData.Default
{
    /// <summary>
    /// Default implementation for <see cref="IBaseMeasurementDetail"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.BaseMeasurementData.Default.ZenmeRexBaseData" />
    /// Implements the <see cref="ZenmeRex.ModelEntities.BaseMeasurementData.IBaseMeasurementDetail" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.BaseMeasurementData.Default.ZenmeRexBaseData" />
    /// <seealso cref="ZenmeRex.ModelEntities.BaseMeasurementData.IBaseMeasurementDetail" />
    public class BaseMeasurementDetail :ZenmeRexBaseData, IBaseMeasurementDetail
    {
        /// <summary>
        /// Gets or sets the Capture Date.
        /// </summary>
        /// <value>The Capture Date.</value>
        public DateTime CaptureDate { get; set; }

        /// <summary>
        /// Gets or sets the Comments.
        /// </summary>
        /// <value>The Comments.</value>
        public string Comments { get; set; }

        /// <summary>
        /// Gets or sets the Measurement Detail Id.
        /// </summary>
        /// <value>The Measurement Detail Id.</value>
        public string MeasurementDetailId { get; set; }

        /// <summary>
        /// Gets or sets the Measurement Header Id.
        /// </summary>
        /// <value>The Measurement Header Id.</value>
        public string MeasurementHeaderId { get; set; }

        /// <summary>
        /// The asset id and descriptions are plain copies held on the detail. Nothing here keeps
        /// them in step with the asset record they name.
        /// </summary>
        public string AssetId { get; set; }

        public string AssetDescription { get; set; }

        public string AssetContainerDescription { get; set; }


        /// <summary>
        /// Starts at zero. Nothing in this class raises, caps or resets it, so any retry limit
        /// belongs to the caller.
        /// </summary>
        public int UploadRetryCount { get; set; }
    }
}
