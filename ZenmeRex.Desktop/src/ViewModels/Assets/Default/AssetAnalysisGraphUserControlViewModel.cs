/*
 * Plots the temperature history of a list of saved measurements as one date/temperature series for
 * a SciChart surface. NotifyMeasurementCollection stores the list, refreshes the axis unit title,
 * resets the choice to center point and plots center-point temperatures. The temperature selection
 * command replots the same list with cold-point, hot-point or center-point values and raises an
 * event so others can follow. Each plot clears the old series, sorts the measurements by
 * modification time, converts temperatures to the unit in settings and builds a fresh data series.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Catel.IoC;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using SciChart.Charting.Model.ChartData;
using SciChart.Charting.Model.DataSeries;
using IRAccess = Selmetra.Thermography.IRAccess;
using ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetAnalysisGraphUserControlViewModel : BaseAssetAnalysisGraphViewModel,
        IAssetAnalysisGraphUserControl
    {
        /// <summary>
        /// Converted, rounded temperatures in the same order as _dateList; cleared in place, never
        /// replaced.
        /// </summary>
        private readonly List<double> _temperatureList = new List<double>();
        /// <summary>
        /// Local-time dates of the plotted points, rebuilt on each plot.
        /// </summary>
        private List<System.DateTime> _dateList = new List<System.DateTime>();
        private IDataSeries<System.DateTime, double> seriesList = new XyDataSeries<System.DateTime, double>();
        private IList<ISelectedMeasurement> _measurementsList = new List<ISelectedMeasurement>();
        /// <summary>
        /// Drives the center-point toggle in the view; set false for cold or hot point, true for
        /// center point.
        /// </summary>
        private bool _isCenterPointChecked = true;
        private readonly ISettingsManager _settingsManager;

        public AssetAnalysisGraphUserControlViewModel()
        {
            _tooltipViewModel = new ToolTipViewModel();
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            TemperatureSelectionCommand = new RelayCommand(OnTemperatureSelectionCommandExecute);
            GetTemperatureUnit();
        }

        /// <summary>
        /// One tooltip object is reused for every hovered point; each call overwrites its X and Y
        /// from the series info before returning it.
        /// </summary>
        public override System.Func<SeriesInfo, object> TooltipDataContext => seriesInfo =>
        {
            _tooltipViewModel.XValue = System.Convert.ToDateTime(seriesInfo.XValue);
            _tooltipViewModel.YValue = System.Convert.ToDouble(seriesInfo.YValue);
            return _tooltipViewModel;
        };

        public ICommand TemperatureSelectionCommand { get; set; }
        public bool IsCenterPointChecked
        {
            get => _isCenterPointChecked;
            set
            {
                _isCenterPointChecked = value;
                RaisePropertyChanged(nameof(IsCenterPointChecked));
            }
        }
        private ToolTipViewModel _tooltipViewModel;

        public IDataSeries<System.DateTime, double> SeriesList
        {
            get => seriesList;
            set
            {
                seriesList = value;
                RaisePropertyChanged(nameof(SeriesList));
            }
        }

        public event NotifyTemperatureTypeChangeDelegate TemperatureChanageNotificationEvent;

        #region Disposable

        protected override void OnDispose(bool disposing)
        {
            ClearGraphData();
            base.OnDispose(disposing);
        }

        #endregion

        #region Command Event Method

        private AssetSelectedGraphType selectedTemperature;

        private void OnTemperatureSelectionCommandExecute(object selectedValue)
        {
            // Parses the command parameter's text as a graph type name, ignoring case; a name
            // outside the enum makes Enum.Parse throw.
            var selectedTempr =
                (AssetSelectedGraphType) System.Enum.Parse(typeof(AssetSelectedGraphType), selectedValue.ToString(),
                    true);

            // Choosing the type already shown does nothing, so no event is raised and the graph is
            // not rebuilt.
            if (selectedTemperature == selectedTempr)
            {
                return;
            }

            selectedTemperature = selectedTempr;
            AssetSelectedGraphType isUpdated;
            // Round-trips the value through its name, yielding the same value for the event.
            System.Enum.TryParse(selectedTemperature.ToString(), out isUpdated);
            // Listeners are told before the graph is rebuilt.
            TemperatureChanageNotificationEvent?.Invoke(isUpdated);

            if (selectedTemperature == AssetSelectedGraphType.Minimum)
            {
                IsCenterPointChecked = false;
                ClearGraphData();
                // Dates and temperatures come from the same ordering by ModifiedDateTime, so point
                // i pairs the date and temperature of one measurement; dates are shown in local
                // time.
                _dateList = _measurementsList.OrderBy(y => y.ModifiedDateTime)
                    .Select(x => x.ModifiedDateTime.ToLocalTime()).ToList();
                var temprList = _measurementsList.OrderBy(y => y.ModifiedDateTime)
                    .Select(x => x.ColdPointTemperature).ToList();
                GetTemperature(temprList);
                LoadGraphData();
            }
            else if (selectedTemperature == AssetSelectedGraphType.Maximum)
            {
                IsCenterPointChecked = false;
                ClearGraphData();
                _dateList = _measurementsList.OrderBy(y => y.ModifiedDateTime)
                    .Select(x => x.ModifiedDateTime.ToLocalTime()).ToList();
                var temprList = _measurementsList.OrderBy(y => y.ModifiedDateTime)
                    .Select(x => x.HotPointTemperature).ToList();
                GetTemperature(temprList);
                LoadGraphData();
            }
            else if (selectedTemperature == AssetSelectedGraphType.CenterPoint)
            {
                IsCenterPointChecked = true;
                ClearGraphData();
                _dateList = _measurementsList.OrderBy(y => y.ModifiedDateTime)
                    .Select(x => x.ModifiedDateTime.ToLocalTime()).ToList();
                var temprList = _measurementsList.OrderBy(y => y.ModifiedDateTime)
                    .Select(x => x.CenterPointTemperature).ToList();
                GetTemperature(temprList);
                LoadGraphData();
            }
        }


        #endregion

        private void LoadGraphData()
        {
            // A new series object replaces the old one, and setting SeriesList raises a change so
            // the chart binds to it.
            SeriesList = new XyDataSeries<System.DateTime, double>();
            // The temperature list is passed as the single Y column alongside the date array, so
            // both lists must have the same length.
            SeriesList.Append(_dateList.ToArray(), new[] {_temperatureList});
            SeriesList.AcceptsUnsortedData = true;
            // Redraws the parent chart surface and zooms its axes to fit the new data.
            SeriesList.InvalidateParentSurface(RangeMode.ZoomToFit, true);
        }

        private void ClearGraphData()
        {
            // Setting the series to null also notifies the view, so the chart shows no data until
            // LoadGraphData runs.
            SeriesList?.Clear();
            SeriesList = null;
            _temperatureList.Clear();
            _dateList.Clear();
        }

        private void InitializeValues()
        {
            // Center point is the default view each time a new list arrives.
            selectedTemperature = AssetSelectedGraphType.CenterPoint;
            IsCenterPointChecked = true;
        }

        private void GetTemperatureUnit()
        {
            // Any unit outside the three cases keeps the previous axis title.
            var tempUnit = _settingsManager.SpecifiedTemparatureUnit;

            switch (tempUnit)
            {
                case TemparatureUnit.FAHRENHEIT:
                    AxisTitleY = CommonHelperFunctions.GetUnitAbbreviation(TEMP_UNIT.TEMP_UNIT_FAHRENHEIT);
                    break;
                case TemparatureUnit.KELVIN:
                    AxisTitleY = CommonHelperFunctions.GetUnitAbbreviation(TEMP_UNIT.TEMP_UNIT_KELVIN);
                    break;
                case TemparatureUnit.CELSIUS:
                    AxisTitleY = CommonHelperFunctions.GetUnitAbbreviation(TEMP_UNIT.TEMP_UNIT_CELSIUS);
                    break;
                default:
                    break;
            }
        }

        private void GetTemperature(List<double> temperatures)
        {
            // Each value is converted for the unit in settings and rounded to one decimal, e.g.
            // 23.46 in Celsius mode becomes 23.5; in Fahrenheit or Kelvin mode it goes through
            // Is2Utils.ConvertTemperatureUnits first.
            foreach (var temp in temperatures)
                switch (_settingsManager.SpecifiedTemparatureUnit)
                {
                    case TemparatureUnit.FAHRENHEIT:
                        _temperatureList.Add(System.Math.Round(
                            Is2Utils.ConvertTemperatureUnits(IRAccess.TemperatureUnit.Fahrenheit,
                                IRAccess.TemperatureUnit.Celsius,
                                temp), 1));
                        break;
                    case TemparatureUnit.KELVIN:
                        _temperatureList.Add(System.Math.Round(
                            Is2Utils.ConvertTemperatureUnits(IRAccess.TemperatureUnit.Kelvin,
                                IRAccess.TemperatureUnit.Celsius,
                                temp), 1));
                        break;
                    case TemparatureUnit.CELSIUS:
                        _temperatureList.Add(System.Math.Round(temp,
                            1));
                        break;
                }
        }

        #region Methods

        public void NotifyMeasurementCollection(IList<ISelectedMeasurement> measurements)
        {
            // Keeps the list for later replots by the temperature selection command.
            _measurementsList = measurements;
            GetTemperatureUnit();
            InitializeValues();
            // The old series is cleared even when the new list is empty, so an empty list leaves
            // the chart blank.
            ClearGraphData();

            // For a non-empty list, plots center-point temperatures and places the XIndex/YIndex
            // marker on one of the first two points.
            if (_measurementsList.Any())
            {
                _dateList = _measurementsList.OrderBy(y => y.ModifiedDateTime)
                    .Select(x => x.ModifiedDateTime.ToLocalTime()).ToList();
                var temprList = _measurementsList.OrderBy(y => y.ModifiedDateTime)
                    .Select(x => x.CenterPointTemperature).ToList();
                GetTemperature(temprList);
                LoadGraphData();
                // Index 1 is the second point; a collection with exactly one measurement uses the
                // first point instead.
                var pointIndex = SeriesList.XValues.Count > 1 ? 1 : 0;
                XIndex = SeriesList.XValues[pointIndex];
                YIndex = SeriesList.YValues[pointIndex];
            }
        }

        #endregion
    }
}
