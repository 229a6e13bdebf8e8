using ZenmeRex.ModelEntities.BaseMeasurementData;
using System;

namespace ZenmeRex.ModelEntities.BaseMeasurementData.Default
{
    /// <summary>
    /// default implementation for <see cref="IBaseMeasurementHeader"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.BaseMeasurementData.Default.ZenmeRexBaseData" />
    /// Implements the <see cref="ZenmeRex.ModelEntities.BaseMeasurementData.IBaseMeasurementHeader" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.BaseMeasurementData.Default.ZenmeRexBaseData" />
    /// <seealso cref="ZenmeRex.ModelEntities.BaseMeasurementData.IBaseMeasurementHeader" />
    public class BaseMeasurementHeader : ZenmeRexBaseData, IBaseMeasurementHeader
    {
        /// <summary>
        /// Gets or sets the Capture Date.
        /// </summary>
        /// <value>The Capture Date.</value>
        public DateTime CaptureDate { get; set; }

        /// <summary>
        /// Gets or sets the capture mode id.
        /// </summary>
        /// <value>The capture mode id.</value>
        public string CaptureModeId { get; set; }

        /// <summary>
        /// Gets or sets the measurement detail count.
        /// </summary>
        /// <value>The measurement detail count.</value>
        public int MeasurementDetailCount { get; set; }


        /// <summary>
        /// Gets or sets the measurement group Id.
        /// </summary>
        /// <value>The measurement group Id.</value>
        public string MeasurementGroupId { get; set; }


        /// <summary>
        /// Gets or sets the measurement header Id.
        /// </summary>
        /// <value>The measurement header Id.</value>
        public string MeasurementHeaderId { get; set; }

        /// <summary>
        /// Gets or sets the user account Id.
        /// </summary>
        /// <value>The user account Id.</value>
        public string UserAccountId { get; set; }

        /// <summary>
        /// Gets or sets the measurement type.
        /// </summary>
        /// <value>The measurement type.</value>
        public Measurements.IMeasurementType MeasurementType { get; set; }   
        
        /// <summary>
        /// Gets or sets the measurement type id.
        /// </summary>
        /// <value>The measurement type id.</value>
        public string MeasTypeId { get; set; }

        /// <summary>
        /// Gets or sets the test id.
        /// </summary>
        /// <value>The test id.</value>
        public string MeasTestId { get; set; }

        /// <summary>
        /// WorkOrderId, like the other id strings here, has no default and stays null until set. No
        /// check ties it to MeasTestId or TestPointId.
        /// </summary>
        public string WorkOrderId { get; set; }

        /// <summary>
        /// Gets or sets the test measurement point id.
        /// </summary>
        /// <value>The test measurement point id.</value>
        public string TestPointId { get; set; }

        /// <summary>
        /// Gets or sets the device id that was used for the measurement.
        /// </summary>
        /// <value>The device id this measurement belongs to.</value>
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the phase value of a measurement.
        /// </summary>
        /// <value>The phase value of a measurement.</value>
        public short? PhaseNum { get; set; }

        /// <summary>
        /// AssetId and the two descriptions are stored directly on the header. They are not derived
        /// from MeasurementGroupId or MeasurementType, so a group change does not update them.
        /// PhaseNum here is a nullable short, while Asset.PhaseNum is a nullable int. Copying from
        /// an asset to a header therefore needs an explicit cast, and values beyond the short range
        /// will not fit.
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// Gets or sets the asset descritpion.
        /// </summary>
        /// <value>The asset description.</value>
        public string AssetDescription {get;set; }

        /// <summary>
        /// Gets or sets the asset container descritpion.
        /// </summary>
        /// <value>The asset container description.</value>
        public string AssetContainerDescription { get; set; }
    }
}
