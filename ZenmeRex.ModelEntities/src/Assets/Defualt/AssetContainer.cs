using System;

namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAssetContainer"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetContainer" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetContainer" />
    public class AssetContainer : IAssetContainer
    {
        /// <summary>
        /// Gets or sets the administration desc.
        /// </summary>
        /// <value>The administration desc.</value>
        public string AdminDesc { get; set; }

        /// <summary>
        /// Gets or sets the composite view id.
        /// </summary>
        /// <value>The composite view id.</value>
        public string CompositeViewId { get; set; }

        /// <summary>
        /// Gets or sets the container identifier.
        /// </summary>
        /// <value>The container identifier.</value>
        public string ContainerId { get; set; }

        /// <summary>
        /// Gets or sets the container path.
        /// </summary>
        /// <value>The container path.</value>
        public string ContainerPath { get; set; }

        /// <summary>
        /// Gets or sets the crest dateTime.
        /// </summary>
        /// <value>The crest dateTime.</value>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the data status.
        /// </summary>
        /// <value>The data status.</value>
        public LocalDataStatus DataStatus { get; set; }

        /// <summary>
        /// Gets or sets the last locally modified.
        /// </summary>
        /// <value>The last locally modified.</value>
        public DateTime LastLocallyModified { get; set; }

        /// <summary>
        /// Gets or sets the last modified.
        /// </summary>
        /// <value>The last modified.</value>
        public DateTime LastModified { get; set; }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        /// <value>The modified date.</value>
        public DateTime ModifiedDate { get; set; }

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
        /// Gets or sets the parent container identifier.
        /// </summary>
        /// <value>The parent container identifier.</value>
        public string ParentContainerId { get; set; }

        /// <summary>
        /// Gets or sets the object status.
        /// </summary>
        /// <value>The object status.</value>
        public ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// Gets or sets the total asset count.
        /// </summary>
        /// <value>The total asset count.</value>
        public int TotalAssetCount { get; set; }

        /// <summary>
        /// Gets or sets the downloaded asset count.
        /// </summary>
        /// <value>The downloaded asset count.</value>
        public int DownloadedAssetCount { get; set; }
        /// <summary>
        /// Gets or sets the updated asset offset. 
        /// </summary>
        /// <value>The updated asset offset.</value>
        public int UpdatedAssetOffset { get; set; }

        /// <summary>
        /// Gets or sets the asset if modified since.
        /// </summary>
        /// <value>The asset if modified since.</value>
        public DateTime AssetIfModifiedSince { get; set; }


    }
}
