/*
 * A container of selected assets for an inspection round, with a lookup by asset id, a total count
 * supplied by the caller, and a deep Clone.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenmeRex.ModelEntities.InspectionRounds.Default
{
    public class IRAssetContainer : IRBaseAsset, IIRAssetContainer
    {
        public IList<IIRAsset> SelectedAssets { get; set; }

        public IIRAsset this[string assetId]
        {
            get { return SelectedAssets.FirstOrDefault(x => x.Id == assetId); }
        }

        /// <summary>
        /// This value comes from the constructor argument; it is not computed from SelectedAssets.
        /// </summary>
        public int TotalAssetsAndTestPoints { get; set; }

        /// <summary>
        /// Relies on the base default, so a new container starts unselected.
        /// </summary>
        public IRAssetContainer(string id, int totalAssetAndTestPointsCount) : base(id)
        {
            TotalAssetsAndTestPoints = totalAssetAndTestPointsCount;
            SelectedAssets = new List<IIRAsset>();
        }

        /// <summary>
        /// Copies the fields with MemberwiseClone, then rebuilds SelectedAssets from clones of each
        /// asset.
        /// </summary>
        public object Clone()
        {
            var assetContainer = (IRAssetContainer) MemberwiseClone();
            assetContainer.SelectedAssets = new List<IIRAsset>();

            foreach (var asset in SelectedAssets)
            {
                assetContainer.SelectedAssets.Add((IIRAsset) asset.Clone());
            }
            return assetContainer;
        }
    }
}
