using System;

namespace ZenmeRex.ModelEntities.BaseMeasurementData
{
    /// <summary>
    /// Defines the <see cref="IZenmeRexBaseData" />
    /// </summary>
    public interface IZenmeRexBaseData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the CreatedDate
        /// </summary>
        DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the ModifiedDate
        /// </summary>
        DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the ObjectStatus
        /// </summary>
        ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// Gets or sets the ObjectStatusId
        /// </summary>
        string ObjectStatusId { get; set; }

        /// <summary>
        /// Local sync state, separate from ObjectStatus.
        /// </summary>
        LocalDataStatus DataStatus { get; set; }

        #endregion Properties
    }
}
