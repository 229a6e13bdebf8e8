using System;

namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// A marker placed on a composite view. It points at its target through the ObjectId and
    /// ObjectType pair.
    /// </summary>
    public interface IViewMarker
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the ViewMarkerId
        /// </summary>
        string ViewMarkerId { get; set; }

        /// <summary>
        /// Gets or sets the CompositeViewId
        /// </summary>
        string CompositeViewId { get; set; }

        /// <summary>
        /// Gets or sets the ObjectId
        /// </summary>
        string ObjectId { get; set; }

        /// <summary>
        /// Gets or sets the ObjectType
        /// </summary>
        string ObjectType { get; set; }

        /// <summary>
        /// Gets or sets the ObjectStatus
        /// </summary>
        string ObjectStatusId { get; set; }

        /// <summary>
        /// Kept alongside ObjectStatusId. Both must agree.
        /// </summary>
        ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// Gets or sets the XCoordinate
        /// </summary>
        long? XCoordinate { get; set; }

        /// <summary>
        /// Gets or sets the YCoordinate
        /// </summary>
        long? YCoordinate { get; set; }

        /// <summary>
        /// Gets or sets the Width
        /// </summary>
        double? Width { get; set; }

        /// <summary>
        /// Gets or sets the Height
        /// </summary>
        double? Height { get; set; }

        /// <summary>
        /// Gets or sets the CreatedDate
        /// </summary>
        DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the ModifiedDate
        /// </summary>
        DateTime ModifiedDate { get; set; }
        #endregion Public Properties
    }
}
