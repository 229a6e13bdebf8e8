using ZenmeRex.ModelEntities.BaseMeasurementData;

namespace ZenmeRex.ModelEntities.BaseMeasurementData.Default
{
    /// <summary>
    /// Concrete class for <see cref="IBaseMeasurementGroup"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.BaseMeasurementData.Default.ZenmeRexBaseData" />
    /// Implements the <see cref="ZenmeRex.ModelEntities.BaseMeasurementData.IBaseMeasurementGroup" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.BaseMeasurementData.Default.ZenmeRexBaseData" />
    /// <seealso cref="ZenmeRex.ModelEntities.BaseMeasurementData.IBaseMeasurementGroup" />
    public class BaseMeasurementGroup : ZenmeRexBaseData, IBaseMeasurementGroup
    {
        /// <summary>
        /// Gets or sets the equipment Id.
        /// </summary>
        /// <value>The equipment Id.</value>
        public string EquipmentId { get; set; }

        /// <summary>
        /// Gets or sets the synchronize with cloud.
        /// </summary>
        /// <value><c>true</c> if this instance is synced with cloud; otherwise, <c>false</c>.</value>
        public bool IsSyncronizedWithCloud { get; set; }


        /// <summary>
        /// Gets or sets the measurement group Id.
        /// </summary>
        /// <value>The measurement group Id.</value>
        public string MeasurementGroupId { get; set; }

        /// <summary>
        /// Gets or sets the organization Id.
        /// </summary>
        /// <value>The organization Id.</value>
        public string OrganizationId { get; set; }
    }
}
