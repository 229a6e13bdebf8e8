/*
 * Holds one container id, an asset or test point count, and selected key/value string pairs; the
 * list stays null until assigned.
 */
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.InspectionRounds.Default
{
    public class InspectionRoundSelectedAssetContainer : IInspectionRoundSelectedAssetContainer
    {
        public string AssetContainerId { get; set; }
        public int AssetOrTestpointCount { get; set; }
        public List<KeyValuePair<string, string>> SelectedAssetsOrTestpoints { get; set; }
    }
}
