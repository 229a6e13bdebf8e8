/*
 * Extends the captured-date base with resistance reading fields, a state code, temperature
 * compensation and an id.
 */
namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    public class AssetAnalysisRightPanelBasicCnxData:AssetAnalysisRightPanelBasicData,IAssetAnalysisRightPanelBasicCnxData
    {
        public double MeasuredResistanceValue { get; set; }
        /// <summary>
        /// Kept as a raw int; nothing here checks it against a defined set of codes.
        /// </summary>
        public int StateCode { get; set; }    
        //the magnatide of unit eg:k/m etc
        public string MeasuredResistanceMagnitude { get; set; }
        //The unit of measurement
        public string MeasuredResistanceUnit { get; set; }
        public string TemperatureCompensatedResistanceUnit { get; set; }
        public double TemperatureCompensation { get; set; }
        public string Id { get; set; }
    }
}
