/*
 * Combines the SciChart stroke, fill and base palette-provider contracts with settable properties
 * for a histogram wrapper, a temperature unit and the source x/y double data series.
 */
using SciChart.Charting.Model.DataSeries;

namespace ThermalImaging.Plugin
{
    public interface IHistogramPaletteProvider : SciChart.Charting.Visuals.PaletteProviders.IStrokePaletteProvider, SciChart.Charting.Visuals.PaletteProviders.IPaletteProvider, SciChart.Charting.Visuals.PaletteProviders.IFillPaletteProvider
    {
        ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface.IHistogramWrapper HistogramInterface { get; set; }
        Selmetra.Thermography.IRAccess.TemperatureUnit TemparatureUnits { get; set; }
        XyDataSeries<double, double> TheSourceData { get; set; }
    }
}
