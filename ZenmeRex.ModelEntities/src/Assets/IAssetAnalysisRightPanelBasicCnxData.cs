namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// This interface holds all the CNX basic info of the selected CNX measurement.
    /// </summary>
    public interface IAssetAnalysisRightPanelBasicCnxData : IAssetAnalysisRightPanelBasicData
    {
        /// <summary>
        /// This is the value of Measured Resistance.
        /// </summary>
        double MeasuredResistanceValue { get; set; }

        /// <summary>
        /// This is the index of Measured Resistance Magnitude.
        /// </summary>
        int StateCode { get; set; }

        /// <summary>
        /// This is the value of Measured Resistance Magnitude.
        /// </summary>
        string MeasuredResistanceMagnitude { get; set; }

        /// <summary>
        /// This is the value of Measured Resistance Unit.
        /// </summary>
        string MeasuredResistanceUnit { get; set; }

        /// <summary>
        /// This is the value of Temperature Compensated Resistance Unit.
        /// </summary>
        string TemperatureCompensatedResistanceUnit { get; set; }

        /// <summary>
        /// This is the value of Temperature Compensation.
        /// </summary>
        double TemperatureCompensation { get; set; }

        /// <summary>
        /// Id of the reading. StateCode above is documented as an index, not a value.
        /// </summary>
        string Id { get; set; }
    }
}
