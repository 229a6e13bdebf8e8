/*
 * Contract for the view model behind a chart of a selected frame of an IR image. The chart is
 * either a histogram built from pixel counts or a line graph with data tables, and GraphType
 * selects which one is shown. Visibility properties switch the histogram, the graph and a
 * no-marker message on and off. The two Generate methods are the only operations; everything else
 * is bindable state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using ThermalImaging.Plugin.Model;
using Selmetra.Thermography.IRAccess;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;


namespace ThermalImaging.Plugin.ViewModels.Interface
{
    public interface IHistogramViewModel
    {
        float Angle { get; set; }
        string AxisTitleX { get; set; }
        string AxisTitleY { get; set; }
        ObservableCollection<IChartSeriesViewModel> ChartSeries { get; set; }
        string ChartTitle { get; set; }
        int ChartWidth { get; set; }
        int CurrentFrameIndex { get; set; }
        XyDataSeries<double, double> DataSeries { get; set; }
        /// <summary>
        /// Commands carry setters here, so they can be replaced after construction, unlike the
        /// get-only commands of the annotations view model.
        /// </summary>
        ICommand DataTableClick { get; set; }
        Visibility GraphVisibility { get; set; }
        IHistogramWrapper HistogramInterface { get; set; }
        Visibility HistogramVisibility { get; set; }
        bool IsDataTableEnabled { get; set; }
        IIsiImageWrapper IsiImage { get; set; }
        DataTable LineDataTable { get; set; }
        ICommand Loaded { get; set; }
        Visibility NoMarkerMessageVisibility { get; set; }
        IHistogramPaletteProvider PaletteProvider { get; set; }
        double[] PixelCount { get; set; }
        ICommand SelectedGraphChanged { get; set; }
        GraphType SelectedGraphType { get; set; }
        TemperatureUnit TemperatureUnits { get; set; }
        /// <summary>
        /// The only get-only property in this interface; every other property is settable.
        /// </summary>
        string TempSymbol { get; }
        DataTable UpdatedLineDataTable { get; set; }
        List<HistogramCordinates> XYCoordinatesList { get; set; }
        void GenerateGraphAndData();
        void GenerateHistogram();
        string SelectedLineMarkerName { get; set; }
    }
}
