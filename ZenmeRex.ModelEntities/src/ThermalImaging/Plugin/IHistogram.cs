namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    using System.Collections.Generic;

    using Selmetra.Thermography.IRAccess;
    using Selmetra.Thermography.SmartView.Components;

    /// <summary>
    /// Histogram helper for thermal images. Its CalculateAutoBinCount takes the library's own
    /// IHistogram, which has the same short name, so that parameter is written with its full
    /// namespace.
    /// </summary>
    public interface IHistogram
    {
        /// <summary>
        /// Calculates the automatic bin count.
        /// </summary>
        /// <param name="histogramInterface">The histogram interface.</param>
        /// <param name="chartWidth">Width of the chart.</param>
        /// <returns>System.Int32.</returns>
        int CalculateAutoBinCount(Selmetra.Thermography.SmartView.Components.IHistogram histogramInterface, int chartWidth);

        /// <summary>
        /// Calculates the automatic X axis range.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <param name="imageRange">The image range.</param>
        /// <returns>TemperatureRange.</returns>
        TemperatureRange CalculateAutoXAxisRange(
            TemperatureUnit unit,
            TemperatureRange imageRange);

        /// <summary>
        /// Recalculates histogram bins.
        /// </summary>
        /// <param name="binCount">The bin count.</param>
        /// <param name="xAxisRange">The x axis range.</param>
        /// <param name="temperatureUnit">The temperature unit.</param>
        /// <param name="displayRange">The display range.</param>
        /// <param name="pixelCount">The pixel count.</param>
        /// <returns>A list of HistogramCordinates.</returns>
        List<HistogramCordinates> RecalculateHistogramBins(
            int binCount,
            TemperatureRange xAxisRange,
            TemperatureUnit temperatureUnit,
            TemperatureRange displayRange,
            double[] pixelCount);
    }
}
