using System;
using System.Windows;

namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// The only member is CapturedDate, which starts at DateTime.MinValue until set.
    /// </summary>
    public class AssetAnalysisRightPanelBasicData : IAssetAnalysisRightPanelBasicData
    {
        //the capture date time of the measurement
        public DateTime CapturedDate { get; set; }
    }
}
