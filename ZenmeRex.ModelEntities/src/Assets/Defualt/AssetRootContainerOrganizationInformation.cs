using System;

namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAssetRootContainerOrganizationInformation"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetRootContainerOrganizationInformation" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetRootContainerOrganizationInformation" />
    public class AssetRootContainerOrganizationInformation : IAssetRootContainerOrganizationInformation
    {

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
        /// Gets or sets the organization identifier.
        /// </summary>
        /// <value>The organization identifier.</value>
        public string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the root container identifier.
        /// </summary>
        /// <value>The root container identifier.</value>
        public string RootContainerId { get; set; }
    }
}
