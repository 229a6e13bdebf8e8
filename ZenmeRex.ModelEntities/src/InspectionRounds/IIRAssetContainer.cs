using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.InspectionRounds
{
    /// <summary>
    /// Container node holding its selected assets.
    /// </summary>
    public interface IIRAssetContainer : IIRBaseAsset, ICloneable
    {
        /// <summary>
        /// Gets or sets the SelectedAssets
        /// </summary>
        IList<IIRAsset> SelectedAssets { get; set; }

        /// <summary>
        /// Gets the Asset item through indexer
        /// </summary>
        IIRAsset this[string assetId] { get; }

        /// <summary>
        /// A stored total; nothing here recomputes it from SelectedAssets.
        /// </summary>
        int TotalAssetsAndTestPoints { get; set; }
    }
}
