/*
 * A container id with a count and key-value string pairs for its selected assets or test points.
 */
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.InspectionRounds
{
    public interface IInspectionRoundSelectedAssetContainer
    {
        string AssetContainerId { get; set; }
        int AssetOrTestpointCount { get; set; }
        List<KeyValuePair<string, string>> SelectedAssetsOrTestpoints { get; set; }
    }
}
