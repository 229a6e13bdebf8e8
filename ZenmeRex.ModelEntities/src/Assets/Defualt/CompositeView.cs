using System;

namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="ICompositeView"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.ICompositeView" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.ICompositeView" />
    public class CompositeView : ICompositeView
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
        /// Gets or sets the image desc.
        /// </summary>
        /// <value>The image desc.</value>
        public string ImageDesc { get; set; }

        /// <summary>
        /// Gets or sets the image file.
        /// </summary>
        /// <value>The image file.</value>
        public string ImageFile { get; set; }

        /// <summary>
        /// Gets or sets the height of the image.
        /// </summary>
        /// <value>The height of the image.</value>
        public double ImageHeight { get; set; }

        /// <summary>
        /// Gets or sets the width of the image.
        /// </summary>
        /// <value>The width of the image.</value>
        public double ImageWidth { get; set; }

        /// <summary>
        /// Gets or sets the local data status.
        /// </summary>
        /// <value>The local data status.</value>
        public LocalDataStatus LocalDataStatus { get; set; }

        /// <summary>
        /// Gets or sets the local image path.
        /// </summary>
        /// <value>The local image path.</value>
        public string LocalImagePath { get; set; }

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
        /// Gets or sets the object status identifier.
        /// </summary>
        /// <value>The object status identifier.</value>
        public string ObjectStatusId { get; set; }

        /// <summary>
        /// Gets or sets the organization identifier.
        /// </summary>
        /// <value>The organization identifier.</value>
        public string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is add image.
        /// </summary>
        /// <value><c>true</c> if this instance is add image; otherwise, <c>false</c>.</value>
        public bool IsAddImage { get; set; }


    }
}
