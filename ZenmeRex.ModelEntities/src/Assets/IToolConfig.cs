using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// Rpm is nullable, so it has three states. Null means not set, which is not the same as false.
    /// </summary>
    public interface IToolConfig
    {
        string ToolConfigId { get; set; }

        bool? Rpm { get; set; }

        string MachineCategory { get; set; }

        /// <summary>
        /// A tool config can apply to many assets. This list may be empty or null.
        /// </summary>
        List<string> AssetIds { get; set; }

        /// <summary>
        /// Gets or sets the ToolId
        /// </summary>
        string ToolId { get; set; }

        /// <summary>
        /// Gets or sets the RootAssetId
        /// </summary>
        string RootAssetId { get; set; }
    }
}
