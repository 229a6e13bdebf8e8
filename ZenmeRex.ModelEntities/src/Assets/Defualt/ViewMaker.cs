using System;

namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IViewMarker"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IViewMarker" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IViewMarker" />
    public class  ViewMaker : IViewMarker
    {

        /// <summary>
        /// Gets or sets the composite view identifier.
        /// </summary>
        /// <value>The composite view identifier.</value>
        public string CompositeViewId { get; set; }

        /// <summary>
        /// Gets or sets the crested date.
        /// </summary>
        /// <value>The crested date.</value>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        public double? Height { get; set; }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        /// <value>The modified date.</value>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the object identifier.
        /// </summary>
        /// <value>The object identifier.</value>
        public string ObjectId { get; set; }

        /// <summary>
        /// Gets or sets the object status.
        /// </summary>
        /// <value>The object status.</value>
        public ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// Gets or sets the object status identifier.
        /// </summary>
        /// <value>The object status identifier.</value>
        public string ObjectStatusId { get; set; }

        /// <summary>
        /// Gets or sets the type of the object.
        /// </summary>
        /// <value>The type of the object.</value>
        public string ObjectType { get; set; }

        /// <summary>
        /// Gets or sets the view marker identifier.
        /// </summary>
        /// <value>The view marker identifier.</value>
        public string ViewMarkerId { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public double? Width { get; set; }

        /// <summary>
        /// Gets or sets the x coordinate.
        /// </summary>
        /// <value>The x coordinate.</value>
        public long? XCoordinate { get; set; }

        /// <summary>
        /// Gets or sets the y coordinate.
        /// </summary>
        /// <value>The y coordinate.</value>
        public long? YCoordinate { get; set; }
    }
}
