using System;

namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This interface holds the information useful for showing reading details
    /// </summary>
    public interface IAssetAnalysisRightPanelBasicData
    {
        /// <summary>
        /// This is the captured date value of the Measurement
        /// </summary>
        DateTime CapturedDate { set; get; }
    }
}
