namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    /// <summary>
    /// Report data for a piece of equipment with its load and exception temperature.
    /// </summary>
    public interface IElectromechanicalMeasurementData : IBasicInspectionMeasurementData
    {
        /// <summary>
        /// Gets the equipment for this electromechanical measurement.
        /// </summary>
        /// <returns>The equipment for this electromechanical measurement.</returns>
        string Equipment { get; set; }

        /// <summary>
        /// Gets the temperature of the air around the equipment.
        /// </summary>
        /// <returns>The temperature of the air around the equipment.</returns>
        string AmbientAirTemperature { get; set; }

        /// <summary>
        /// Gets the load of the equipment.
        /// </summary>
        /// <returns>The load of the equipment.</returns>
        string Load { get; set; }

        /// <summary>
        /// Gets the reported temperature of the equipment.
        /// </summary>
        /// <returns>The reported temperature of the equipment.</returns>
        string ExceptionTemperature { get; set; }

        /// <summary>
        /// Gets any recommended actions for this electromechanical measurement.
        /// </summary>
        /// <returns>The recommended action for this electromechanical measurement.</returns>
        string RecommendedAction { get; set; }

        /// <summary>
        /// Gets the name of the piece of equipment.
        /// </summary>
        /// <returns>The equipment name.</returns>
        string EquipmentName { get; set; }

        /// <summary>
        /// Gets the maximum rated load that the equipment can use.
        /// </summary>
        /// <returns>The maximum rated load that the equipment can use.</returns>
        string MaxRatedLoad { get; set; }

        /// <summary>
        /// Gets the potential problem, as entered by the user.
        /// </summary>
        /// <returns>The potential problem.</returns>
        string PotentialProblem { get; set; }
    }
}
