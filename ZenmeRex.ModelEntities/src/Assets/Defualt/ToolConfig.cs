using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IToolConfig"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IToolConfig" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IToolConfig" />
    public class ToolConfig : IToolConfig
    {

        /// <summary>
        /// Gets or sets the asset ids.
        /// </summary>
        /// <value>The asset ids.</value>
        public List<string> AssetIds { get; set; }

        /// <summary>
        /// Gets or sets the machine category.
        /// </summary>
        /// <value>The machine category.</value>
        public string MachineCategory { get; set; }

        /// <summary>
        /// Gets or sets the root asset identifier.
        /// </summary>
        /// <value>The root asset identifier.</value>
        public string RootAssetId { get; set; }

        /// <summary>
        /// Gets or sets the RPM.
        /// </summary>
        /// <value>The RPM.</value>
        public bool? Rpm { get; set; }

        /// <summary>
        /// Gets or sets the tool configuration identifier.
        /// </summary>
        /// <value>The tool configuration identifier.</value>
        public string ToolConfigId { get; set; }

        /// <summary>
        /// Gets or sets the tool identifier.
        /// </summary>
        /// <value>The tool identifier.</value>
        public string ToolId { get; set; }
    }
}
