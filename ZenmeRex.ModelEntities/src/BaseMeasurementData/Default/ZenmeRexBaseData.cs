using System;

namespace ZenmeRex.ModelEntities.BaseMeasurementData.Default
{
    /// <summary>
    /// Default implementation for <see cref="IZenmeRexBaseData"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.BaseMeasurementData.IZenmeRexBaseData" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.BaseMeasurementData.IZenmeRexBaseData" />
    public class ZenmeRexBaseData : IZenmeRexBaseData
    {
        /// <summary>
        /// Gets or sets the crested date.
        /// </summary>
        /// <value>The crested date.</value>
        public DateTime CreatedDate { get; set; }


        /// <summary>
        /// Gets or sets the data status.
        /// </summary>
        /// <value>The data status.</value>
        public LocalDataStatus DataStatus { get; set; }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        /// <value>The modified date.</value>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the object status.
        /// </summary>
        /// <value>The object status.</value>
        public ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// Gets or sets the object status id.
        /// </summary>
        /// <value>The object status id.</value>
        public string ObjectStatusId { get; set; }
    }
}
