using System;

namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// Describes one image onto which view markers are placed.
    /// </summary>
    public interface ICompositeView
    {
        #region Public Properties

        string CompositeViewId { get; set; }

        /// <summary>
        /// Gets or sets the ObjectStatus
        /// </summary>
        string ObjectStatusId { get; set; }

        ObjectStatus ObjectStatus { get; set; }

        string OrganizationId { get; set; }

        /// <summary>
        /// ImageFile and LocalImagePath are separate. One may be set while the other is still
        /// empty, for example before the image has been downloaded.
        /// </summary>
        string ImageFile { get; set; }

        /// <summary>
        /// Gets or sets the ImageDesc
        /// </summary>
        string ImageDesc { get; set; }

        /// <summary>
        /// Gets or sets the ImageHeight
        /// </summary>
        double ImageHeight { get; set; }

        /// <summary>
        /// Gets or sets the ImageWidth
        /// </summary>
        double ImageWidth { get; set; }

        /// <summary>
        /// Gets or sets the CreatedDate
        /// </summary>
        DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the ModifiedDate
        /// </summary>
        DateTime ModifiedDate { get; set; }

        string LocalImagePath { get; set; }

        /// <summary>
        /// Tracks local sync state apart from ObjectStatus, which describes the object itself.
        /// </summary>
        LocalDataStatus LocalDataStatus { get; set; }

        #endregion Public Properties
    }
}
