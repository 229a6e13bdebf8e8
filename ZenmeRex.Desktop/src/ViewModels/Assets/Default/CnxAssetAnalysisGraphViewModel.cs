/*
 * Loads an asset's resistance measurements and turns them into SciChart series, axis limits,
 * tooltip text and annotation labels for the analysis graph. NotifyMeasurementCollection fetches
 * the readings and, depending on the compensated toggle, either plots measured resistance alone or
 * temperature-compensated resistance as well. Both paths first rescale every reading to the
 * highest magnitude present, then work out a label and a Y range, then overwrite state-3 readings
 * so they plot just above the valid ones, and finally sort by capture time and rebuild the series.
 * The sorted list is kept in a field so that later tooltip and annotation lookups read the same
 * objects that were plotted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.CnxMeasurementService.Interface;
using ZenmeRex.Utils;
using SciChart.Charting;
using SciChart.Charting.Model.ChartData;
using SciChart.Charting.Model.DataSeries;
using ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    /// <summary>
    /// Relies on base-class members ScichartData, AxisTitleY, XIndex, YIndex and
    /// IsSelectedMeasurementAnnotationHidden, which it writes while building each graph.
    /// </summary>
    public class CnxAssetAnalysisGraphViewModel : BaseAssetAnalysisGraphViewModel, ICnxAssetAnalysisGraphViewModel
    {
        private readonly IAssetService _assetService = null;
        private readonly ICnxMeasurementService _cnxMeasurementService = null;
        /// <summary>
        /// Shared CnxUtils singleton that picks the highest magnitude and converts values between
        /// magnitudes.
        /// </summary>
        private readonly CnxUtils _cnxUtilsInstance = null;
        private bool _compensatedResistanceToggle = false;
        /// <summary>
        /// Last loaded list, sorted by capture date and then by plotted value. It stays null until
        /// the first non-empty load, and the tooltip and UpdateAnnotations both search it.
        /// </summary>
        private IList<IAssetAnalysisCnxMeasurementGraphData> _assetAnalysisCnxMeasurementGraphData;
        private string _xIndexAnnotations;
        private string _yIndexResistanceAnnotations;
        private string _yIndexCompensatedResistanceAnnotations;
        /// <summary>
        /// These series start empty so that a bound chart has a series before any data arrives.
        /// Each load replaces the instances instead of appending to them.
        /// </summary>
        private IDataSeries<DateTime, double> _validResistanceSeriesForPointGraph = new XyDataSeries<DateTime, double>();
        private IDataSeries<DateTime, double> _compensatedResistanceSeries = new XyDataSeries<DateTime, double>();
        private IDataSeries<DateTime, double> _resistanceSeries = new XyDataSeries<DateTime, double>();
        private IDataSeries<DateTime, double> _resistanceSeriesForPointGraph = new XyDataSeries<DateTime, double>();
        private IDataSeries<DateTime, double> _compensatedResistanceSeriesForPointGraph = new XyDataSeries<DateTime, double>();
        private CnxAssetAnalysisGraphToolTipViewModel _tooltipViewModel;
        /// <summary>
        /// Number of decimal places used when a state-3 reading is shown as a "&gt;" lower bound.
        /// </summary>
        private readonly int ROUND = 4;


        public CnxAssetAnalysisGraphViewModel(IAssetService assetService, ICnxMeasurementService cnxMeasurementService)
        {
            // A single tooltip view model is reused and overwritten on every hover rather than
            // created per point.
            _tooltipViewModel = new CnxAssetAnalysisGraphToolTipViewModel();
            _assetService = assetService;
            _cnxMeasurementService = cnxMeasurementService;
            _cnxUtilsInstance = CnxUtils.Instance;
        }

        /// <summary>
        /// Returns a lambda that the chart calls for each hovered point. It fills the shared
        /// tooltip view model from the stored reading whose capture time equals the point's X
        /// value.
        /// </summary>
        public override Func<SeriesInfo, object> TooltipDataContext
        {
            get
            {
                return seriesInfo =>
                {
                    _tooltipViewModel.XValue = Convert.ToDateTime(seriesInfo.XValue);
                    // The match is on the exact capture time. If two readings share a timestamp,
                    // the first one in sorted order wins, which is the one with the lower plotted
                    // value.
                    IAssetAnalysisCnxMeasurementGraphData assetAnalysisCnxMeasurementGraphData = _assetAnalysisCnxMeasurementGraphData.FirstOrDefault(x => x.CapturedDate.Equals(seriesInfo.XValue));

                    // When no reading matches, only XValue changes and the Y texts keep whatever
                    // the previous hover wrote.
                    if (assetAnalysisCnxMeasurementGraphData != null)
                    {
                        string labelYIndex;
                        string labelYIndexWithCompensatedValue;
                        // State 3 is shown as a lower bound rounded to ROUND digits, so an
                        // original value of 12.345678 reads ">12.3457". The text comes from the
                        // Original values, not from the overwritten plotted value.
                        if (assetAnalysisCnxMeasurementGraphData.StateCode == 3)
                        {
                            labelYIndex = ">" + Math.Round(assetAnalysisCnxMeasurementGraphData.OriginalResistanceValue, ROUND).ToString();
                            labelYIndexWithCompensatedValue = ">" + Math.Round(assetAnalysisCnxMeasurementGraphData.OriginalTemperatureCompensatedResistanceValue, ROUND).ToString();
                        }
                        else
                        {
                            // Other states print the full value without rounding, using the
                            // current culture's formatting.
                            labelYIndex = assetAnalysisCnxMeasurementGraphData.OriginalResistanceValue.ToString();
                            labelYIndexWithCompensatedValue = assetAnalysisCnxMeasurementGraphData.OriginalTemperatureCompensatedResistanceValue.ToString();
                        }

                        // AxisTitleY supplies the magnitude and unit suffix that
                        // CreateResistanceGraph built.
                        _tooltipViewModel.YValue = labelYIndex + " " + AxisTitleY;
                        _tooltipViewModel.YCompensatedValue = labelYIndexWithCompensatedValue + " " + AxisTitleY;
                    }

                    return _tooltipViewModel;
                };
            }
        }

        /// <summary>
        /// Chooses between the plain and compensated branches. NotifyMeasurementCollection sets it
        /// before every load.
        /// </summary>
        public bool CompensatedResistanceToggle
        {
            get => _compensatedResistanceToggle;
            set
            {
                _compensatedResistanceToggle = value;
                RaisePropertyChanged("CompensatedResistanceToggle");
            }
        }

        /// <summary>
        /// Each series setter replaces the instance and raises PropertyChanged under its own name
        /// so the bound chart picks up the new series.
        /// </summary>
        public IDataSeries<DateTime, double> CompensatedResistanceSeries
        {
            get => _compensatedResistanceSeries;
            set
            {
                _compensatedResistanceSeries = value;
                RaisePropertyChanged("CompensatedResistanceSeries");
            }
        }

        public IDataSeries<DateTime, double> ResistanceSeries
        {
            get => _resistanceSeries;
            set
            {
                _resistanceSeries = value;
                RaisePropertyChanged("ResistanceSeries");
            }
        }

        public IDataSeries<DateTime, double> ResistanceSeriesForPointGraph
        {
            get => _resistanceSeriesForPointGraph;
            set
            {
                _resistanceSeriesForPointGraph = value;
                RaisePropertyChanged("ResistanceSeriesForPointGraph");
            }
        }

        public IDataSeries<DateTime, double> CompensatedResistanceSeriesForPointGraph
        {
            get => _compensatedResistanceSeriesForPointGraph;
            set
            {
                _compensatedResistanceSeriesForPointGraph = value;
                RaisePropertyChanged("CompensatedResistanceSeriesForPointGraph");
            }
        }

        public IDataSeries<DateTime, double> ValidResistanceSeriesForPointGraph
        {
            get => _validResistanceSeriesForPointGraph;
            set
            {
                _validResistanceSeriesForPointGraph = value;
                RaisePropertyChanged("ValidResistanceSeriesForPointGraph");
            }
        }
        /// <summary>
        /// Preformatted strings shown by the selected-measurement annotation.
        /// RetrieveAndAssignAnnotations sets all three together.
        /// </summary>
        public string XIndexAnnotations
        {
            get => _xIndexAnnotations;
            set
            {
                _xIndexAnnotations = value;
                RaisePropertyChanged("XIndexAnnotations");
            }
        }
        public string YIndexResistanceAnnotations
        {
            get => _yIndexResistanceAnnotations;
            set
            {
                _yIndexResistanceAnnotations = value;
                RaisePropertyChanged("YIndexResistanceAnnotations");
            }
        }
        public string YIndexCompensatedResistanceAnnotations
        {
            get => _yIndexCompensatedResistanceAnnotations;
            set
            {
                _yIndexCompensatedResistanceAnnotations = value;
                RaisePropertyChanged("YIndexCompensatedResistanceAnnotations");
            }
        }

        /// <summary>
        /// Entry point for a load. If the service returns an empty list, the toggle is still
        /// updated but the series, axis limits and stored list keep their previous contents.
        /// </summary>
        public void NotifyMeasurementCollection(string assetId, bool compensatedResistanceToggle)
        {
            CompensatedResistanceToggle = compensatedResistanceToggle;
            IList<IAssetAnalysisCnxMeasurementGraphData> assetAnalysisCnxMeasurementGraphData = _assetService.RetrieveAssetAnalysisGraphData(assetId);

            // This check also protects the Min and Max calls further down, which throw on an empty
            // sequence.
            if (assetAnalysisCnxMeasurementGraphData.Any())
            {
                if (_compensatedResistanceToggle)
                {
                    PrepareCompensatedResistanceData(assetAnalysisCnxMeasurementGraphData);
                }
                else
                {
                    PrepareResistanceData(assetAnalysisCnxMeasurementGraphData);
                }
            }
        }

        /// <summary>
        /// Needs a previous non-empty load, because the lookup runs against the stored list.
        /// Passing null only hides the annotation.
        /// </summary>
        public void UpdateAnnotations(IAssetAnalysisSavedCnxMeasurementViewModel assetAnalysisSavedCnxMeasurementViewModel)
        {
            if (assetAnalysisSavedCnxMeasurementViewModel != null)
            {
                // Looks up the reading by Id in the last plotted list, so the annotation uses the
                // same rescaled values as the graph.
                IAssetAnalysisCnxMeasurementGraphData assetAnalysisCnxMeasurementGraphData =
                _assetAnalysisCnxMeasurementGraphData.FirstOrDefault(c =>
                  c.Id.Equals(assetAnalysisSavedCnxMeasurementViewModel.Id));

                IsSelectedMeasurementAnnotationHidden = false;
                RetrieveAndAssignAnnotations(assetAnalysisCnxMeasurementGraphData);
            }
            else
            {
                IsSelectedMeasurementAnnotationHidden = true;
            }
        }

        #region Private Methods

        private void RetrieveAndAssignAnnotations(IAssetAnalysisCnxMeasurementGraphData assetAnalysisCnxMeasurementGraphData)
        {
            // XIndex places the annotation at the capture time. The label format gives
            // month.day.year with hundredths of a second, for example 03.07.2021 14:05:09.42.
            XIndex = assetAnalysisCnxMeasurementGraphData.CapturedDate;
            XIndexAnnotations = assetAnalysisCnxMeasurementGraphData.CapturedDate.ToString("MM.dd.yyyy HH:mm:ss.ff");

            // Uses the same ">" and rounding rule as the tooltip, so both describe a state-3
            // reading the same way.
            if (assetAnalysisCnxMeasurementGraphData.StateCode == 3)
            {
                YIndexResistanceAnnotations = ">" + Math.Round(assetAnalysisCnxMeasurementGraphData.OriginalResistanceValue, ROUND).ToString();
                YIndexCompensatedResistanceAnnotations = ">" + Math.Round(assetAnalysisCnxMeasurementGraphData.OriginalTemperatureCompensatedResistanceValue, ROUND).ToString();
            }
            else
            {
                YIndexResistanceAnnotations = assetAnalysisCnxMeasurementGraphData.OriginalResistanceValue.ToString();
                YIndexCompensatedResistanceAnnotations = assetAnalysisCnxMeasurementGraphData.OriginalTemperatureCompensatedResistanceValue.ToString();
            }
            // Puts the annotation at the top of the current Y range. It reads whatever maximum is
            // stored at call time, which is why PrepareResistanceData assigns YIndex again after
            // storing its new maximum.
            YIndex = ScichartData.MaxValueForResistanceGraph;
        }

        private void PrepareResistanceData(IList<IAssetAnalysisCnxMeasurementGraphData> assetAnalysisCnxMeasurementGraphData)
        {
            // The conversion must run first so that the comparisons below are made between values
            // in one magnitude.
            UpdateResistanceDataWithMagnitude(assetAnalysisCnxMeasurementGraphData);
            // This is a lazy query. Its Min is evaluated on the next lines, before state-3 values
            // are overwritten, so the label shows the smallest real exception value.
            IEnumerable<double> exceptionMeasurements = assetAnalysisCnxMeasurementGraphData.Where(x => x.StateCode == 2 || x.StateCode == 3).Select(x => x.MeasuredResistanceValue);
            double minResistance, maxResistance;

            if (exceptionMeasurements.Any())
            {
                ScichartData.GraphLabelForMaxValue = ">" + exceptionMeasurements.Min().ToString();
                IEnumerable<double> validMeasurements = assetAnalysisCnxMeasurementGraphData.Where(x => x.StateCode == 1 || x.StateCode == 0).Select(x => x.MeasuredResistanceValue);
                // If there are no valid readings, state-3 points are drawn at 1.
                double max = 1;
                if (validMeasurements.Any())
                {
                    max = validMeasurements.Max();
                    // Adds headroom above the largest valid reading: 5.3 becomes 6.3 and 0.7
                    // becomes 0.9.
                    if (max > 1)
                    {
                        max++;
                    }
                    else
                    {
                        max += 0.2;
                    }
                }

                foreach (IAssetAnalysisCnxMeasurementGraphData item in assetAnalysisCnxMeasurementGraphData)
                {
                    // Only state 3 is pinned to this ceiling. State-2 readings keep their
                    // converted values, and OriginalResistanceValue still holds the real number
                    // for the text.
                    if (item.StateCode == 3)
                    {
                        item.MeasuredResistanceValue = max;
                    }
                }
            }
            else
            {
                // With no exceptions, the label is simply the largest reading, formatted with the
                // invariant culture.
                ScichartData.GraphLabelForMaxValue = assetAnalysisCnxMeasurementGraphData.Select(x => x.MeasuredResistanceValue).Max().ToString(CultureInfo.InvariantCulture);
            }

            // ToList creates a new list, so the caller's order is left as it was. The items are
            // the same objects that were just changed.
            assetAnalysisCnxMeasurementGraphData = assetAnalysisCnxMeasurementGraphData.OrderBy(x => x.CapturedDate).ThenBy(x => x.MeasuredResistanceValue).ToList();
            List<double> measurementValues = CreateResistanceGraph(assetAnalysisCnxMeasurementGraphData);
            // The lowest and highest plotted resistance become the Y axis limits.
            minResistance = measurementValues.Min();
            maxResistance = measurementValues.Max();

            // Keeps the axis from collapsing when every reading is equal: all values at 2.0 give a
            // range of 1.0 to 2.0.
            if (CommonUtils.NearlyEqual(minResistance, maxResistance))
            {
                minResistance = maxResistance - 1;
            }
            ScichartData.MaxValueForResistanceGraph = maxResistance;
            ScichartData.MinValueForResistanceGraph = minResistance;
            // CreateResistanceGraph set YIndex from the previous maximum, so it is set again here
            // now that the new maximum is stored.
            YIndex = ScichartData.MaxValueForResistanceGraph;
        }

        private void UpdateResistanceDataWithMagnitude(IList<IAssetAnalysisCnxMeasurementGraphData> assetAnalysisCnxMeasurementGraphData)
        {
            // Finds the largest magnitude among the distinct magnitude strings and rescales every
            // reading to it. OriginalResistanceValue records the rescaled value before any state-3
            // overwrite.
            IEnumerable<string> distinctMagnitude = assetAnalysisCnxMeasurementGraphData.Select(x => x.MeasuredResistanceMagnitude).Distinct();
            Magnitude highestMagnitude = _cnxUtilsInstance.DecideHighestMagnitude(distinctMagnitude.ToList());
            Magnitude currentMagnitude;
            string highestMagnitudeString = _cnxUtilsInstance.ConvertMagnitudeEnumToSymbol(highestMagnitude);

            foreach (IAssetAnalysisCnxMeasurementGraphData item in assetAnalysisCnxMeasurementGraphData)
            {
                currentMagnitude = _cnxUtilsInstance.ConvertToMagnitudeFromString(item.MeasuredResistanceMagnitude);
                item.MeasuredResistanceValue = _cnxUtilsInstance.ConvertResistanceUnits(highestMagnitude, currentMagnitude, item.MeasuredResistanceValue);
                item.MeasuredResistanceMagnitude = highestMagnitudeString;
                item.OriginalResistanceValue = item.MeasuredResistanceValue;
            }
        }

        /// <summary>
        /// Builds the measured line series and the two point series from the sorted list, and
        /// returns the plotted Y values in that same order.
        /// </summary>
        private List<double> CreateResistanceGraph(IList<IAssetAnalysisCnxMeasurementGraphData> assetAnalysisCnxMeasurementGraphData)
        {
            List<DateTime> xValues = assetAnalysisCnxMeasurementGraphData.Select(x => x.CapturedDate).ToList();
            List<double> yValues = assetAnalysisCnxMeasurementGraphData.Select(x => x.MeasuredResistanceValue).ToList();
            ScichartData.MaxTimeForResistanceGraph = xValues.Max();
            ScichartData.MinTimeForResistanceGraph = xValues.Min();

            // The first item is enough for the axis title because conversion has given every item
            // the same magnitude string.
            AxisTitleY = assetAnalysisCnxMeasurementGraphData[0].MeasuredResistanceMagnitude + assetAnalysisCnxMeasurementGraphData[0].MeasuredResistanceUnit;
            ResistanceSeries = new XyDataSeries<DateTime, double>();
            ResistanceSeries.Append(xValues, new[] { yValues });
            ResistanceSeries.AcceptsUnsortedData = true;

            // Asks the parent surface to redraw with its ranges zoomed to fit the new data.
            ResistanceSeries.InvalidateParentSurface(RangeMode.ZoomToFit, true);

            // By default the annotation shows the earliest reading, since the list is sorted by
            // time.
            RetrieveAndAssignAnnotations(assetAnalysisCnxMeasurementGraphData[0]);

            // Exception readings (states 2 and 3) and valid readings (states 0 and 1) each get
            // their own point series. An item with any other state code appears only in the line
            // series.
            List<DateTime> xValuesOnlyForExceptionCode = assetAnalysisCnxMeasurementGraphData.Where(x => x.StateCode == 2 || x.StateCode == 3).Select(x => x.CapturedDate).ToList();
            List<double> yValuesOnlyForExceptionCode = assetAnalysisCnxMeasurementGraphData.Where(x => x.StateCode == 2 || x.StateCode == 3).Select(x => x.MeasuredResistanceValue).ToList();
            ResistanceSeriesForPointGraph = new XyDataSeries<DateTime, double>();
            ResistanceSeriesForPointGraph.Append(xValuesOnlyForExceptionCode, new[] { yValuesOnlyForExceptionCode });
            ResistanceSeriesForPointGraph.AcceptsUnsortedData = true;

            List<DateTime> xValuesOnlyForValidCode = assetAnalysisCnxMeasurementGraphData.Where(x => x.StateCode == 1 || x.StateCode == 0).Select(x => x.CapturedDate).ToList();
            List<double> yValuesOnlyForValidCode = assetAnalysisCnxMeasurementGraphData.Where(x => x.StateCode == 1 || x.StateCode == 0).Select(x => x.MeasuredResistanceValue).ToList();
            ValidResistanceSeriesForPointGraph = new XyDataSeries<DateTime, double>();
            ValidResistanceSeriesForPointGraph.Append(xValuesOnlyForValidCode, new[] { yValuesOnlyForValidCode });
            ValidResistanceSeriesForPointGraph.AcceptsUnsortedData = true;

            // Stored only after the series are built. The tooltip and UpdateAnnotations search
            // this exact sorted list.
            _assetAnalysisCnxMeasurementGraphData = assetAnalysisCnxMeasurementGraphData;
            return yValues;
        }

        private void PrepareCompensatedResistanceData(IList<IAssetAnalysisCnxMeasurementGraphData> assetAnalysisCnxMeasurementGraphData)
        {
            // Besides rescaling, this fills in the compensated value for each item, which the
            // range calculation below needs.
            UpdateResistanceAndCompensatedResistance(assetAnalysisCnxMeasurementGraphData);

            // A lazy query like the one in the plain path. Its Min is taken on the next line,
            // before state-3 readings are overwritten.
            IEnumerable<double> measurementValues = assetAnalysisCnxMeasurementGraphData.Where(x => x.StateCode == 2 || x.StateCode == 3).Select(x => x.MeasuredResistanceValue);

            if (measurementValues.Any())
            {
                string label = ">" + measurementValues.Min().ToString(CultureInfo.InvariantCulture);
                IEnumerable<double> validMeasurementValues = assetAnalysisCnxMeasurementGraphData.Where(x => x.StateCode == 1 || x.StateCode == 0).Select(x => x.MeasuredResistanceValue);
                IEnumerable<double> validCompensatedMeasureValues = assetAnalysisCnxMeasurementGraphData.Where(x => x.StateCode == 1 || x.StateCode == 0).Select(x => x.TemperatureCompensatedResistanceValue);

                // The valid sequences filter on states 0 and 1, so overwriting state-3 items does
                // not change what they return.
                PrepareMinAndMaxValuesForExceptionalReadings(assetAnalysisCnxMeasurementGraphData, label, validMeasurementValues, validCompensatedMeasureValues);
            }
            else
            {
                PrepareMaxAndMinValueForValidValues(assetAnalysisCnxMeasurementGraphData);
            }

            assetAnalysisCnxMeasurementGraphData = assetAnalysisCnxMeasurementGraphData.OrderBy(x => x.CapturedDate).ThenBy(x => x.MeasuredResistanceValue).ToList();
            // The compensated series is built first. CreateResistanceGraph then plots measured
            // values and sets the annotations, and its returned values are ignored, so the Y range
            // stays the combined one set above.
            CreateCompensatedResistanceGraph(assetAnalysisCnxMeasurementGraphData);
            CreateResistanceGraph(assetAnalysisCnxMeasurementGraphData);
        }

        /// <summary>
        /// Takes one Y range that covers both the measured and the compensated valid values, pins
        /// state-3 points above it, and stores the label and limits. For example, a measured
        /// maximum of 3 and a compensated maximum of 3.4 give a ceiling of 4.4, while minimums of
        /// 2.1 and 1.9 give a floor of 1.9.
        /// </summary>
        private void PrepareMinAndMaxValuesForExceptionalReadings(IList<IAssetAnalysisCnxMeasurementGraphData> assetAnalysisCnxMeasurementGraphData,
                                                                string label,
                                                                IEnumerable<double> measurementValues,
                                                                IEnumerable<double> measurementCompensatedValues)
        {
            // These defaults, a ceiling of 1 and a floor of 0, apply when there are no valid
            // readings.
            double max = 1;
            double min = 0;
            if (measurementValues.Any())
            {
                var measuredMaxValue = measurementValues.Max();
                var measuredCompensatedMaxValue = measurementCompensatedValues.Max();

                if (measuredMaxValue > measuredCompensatedMaxValue)
                {
                    max = measuredMaxValue;
                }
                else
                {
                    max = measuredCompensatedMaxValue;
                }

                // Same headroom rule as the plain path: add 1 above 1, otherwise add 0.2.
                if (max > 1)
                {
                    max++;
                }
                else
                {
                    max += 0.2;
                }

                var measuredMinValue = measurementValues.Min();
                var measuredCompensatedMinValue = measurementCompensatedValues.Min();
                if (measuredMinValue < measuredCompensatedMinValue)
                {
                    min = measuredMinValue;
                }
                else
                {
                    min = measuredCompensatedMinValue;
                }
            }

            foreach (IAssetAnalysisCnxMeasurementGraphData item in assetAnalysisCnxMeasurementGraphData)
            {
                // Both plotted values are pinned so that state-3 points line up in both series.
                // The Original fields still hold the real numbers.
                if (item.StateCode == 3)
                {
                    item.MeasuredResistanceValue = max;
                    item.TemperatureCompensatedResistanceValue = max;
                }
            }

            // Widens a zero-height range to a height of 1, as the plain path does.
            if (CommonUtils.NearlyEqual(min, max))
            {
                min = max - 1;
            }

            ScichartData.GraphLabelForMaxValue = label;
            ScichartData.MaxValueForResistanceGraph = max;
            ScichartData.MinValueForResistanceGraph = min;
        }

        /// <summary>
        /// Used when there are no exception readings. The range spans the lowest and highest value
        /// across both series; measured values from 1 to 4 and compensated values from 0.8 to 4.3
        /// give 0.8 to 4.3.
        /// </summary>
        private void PrepareMaxAndMinValueForValidValues(IList<IAssetAnalysisCnxMeasurementGraphData> assetAnalysisCnxMeasurementGraphData)
        {
            double maxValue;
            double maxCompensatedValue = assetAnalysisCnxMeasurementGraphData.Select(x => x.TemperatureCompensatedResistanceValue).Max();
            double maxValueForResistance = assetAnalysisCnxMeasurementGraphData.Select(x => x.MeasuredResistanceValue).Max();
            double minValue = assetAnalysisCnxMeasurementGraphData.Select(x => x.MeasuredResistanceValue).Min();

            double minCompensatedValue = assetAnalysisCnxMeasurementGraphData.Select(x => x.TemperatureCompensatedResistanceValue).Min();
            if (maxValueForResistance > maxCompensatedValue)
            {
                maxValue = maxValueForResistance;
            }
            else
            {
                maxValue = maxCompensatedValue;
            }
            double minimumValue;
            if (minCompensatedValue < minValue)
            {
                minimumValue = minCompensatedValue;
            }
            else
            {
                minimumValue = minValue;
            }
            // The label is the combined maximum, formatted with the invariant culture.
            ScichartData.GraphLabelForMaxValue = maxValue.ToString(CultureInfo.InvariantCulture);
            ScichartData.MaxValueForResistanceGraph = maxValue;
            ScichartData.MinValueForResistanceGraph = minimumValue;
        }

        private void UpdateResistanceAndCompensatedResistance(IList<IAssetAnalysisCnxMeasurementGraphData> assetAnalysisCnxMeasurementGraphData)
        {
            IEnumerable<string> distinctMagnitude = assetAnalysisCnxMeasurementGraphData.Select(x => x.MeasuredResistanceMagnitude).Distinct();
            Magnitude highestMagnitude = _cnxUtilsInstance.DecideHighestMagnitude(distinctMagnitude.ToList());
            Magnitude currentMagnitude;
            string highestMagnitudeString = _cnxUtilsInstance.ConvertMagnitudeEnumToSymbol(highestMagnitude);

            foreach (IAssetAnalysisCnxMeasurementGraphData item in assetAnalysisCnxMeasurementGraphData)
            {
                currentMagnitude = _cnxUtilsInstance.ConvertToMagnitudeFromString(item.MeasuredResistanceMagnitude);
                item.MeasuredResistanceValue = _cnxUtilsInstance.ConvertResistanceUnits(highestMagnitude, currentMagnitude, item.MeasuredResistanceValue);
                item.MeasuredResistanceMagnitude = highestMagnitudeString;
                item.OriginalResistanceValue = item.MeasuredResistanceValue;
                // Only valid readings go through the measurement service to get a compensated
                // value. Exception readings copy the measured value, so they plot at the same
                // height in both series.
                if (item.StateCode == 1 || item.StateCode == 0)
                {
                    item.TemperatureCompensatedResistanceValue = _cnxMeasurementService.PrepareCompensatedResistance(item.MeasuredResistanceValue, _cnxMeasurementService.PrepareTemperatureCompensation(item.TemperatureCompensation, true), 4, true);
                }
                else
                {
                    item.TemperatureCompensatedResistanceValue = item.MeasuredResistanceValue;
                }
                item.OriginalTemperatureCompensatedResistanceValue = item.TemperatureCompensatedResistanceValue;
                // The compensated unit is built from the rescaled magnitude, so it matches the
                // measured axis title.
                item.TemperatureCompensatedResistanceUnit = item.MeasuredResistanceMagnitude + item.MeasuredResistanceUnit;
            }
        }

        /// <summary>
        /// Builds the compensated line series over all readings and a point series for valid
        /// readings only.
        /// </summary>
        private void CreateCompensatedResistanceGraph(IList<IAssetAnalysisCnxMeasurementGraphData> assetAnalysisCnxMeasurementGraphData)
        {
            List<DateTime> xValues = assetAnalysisCnxMeasurementGraphData.Select(x => x.CapturedDate).ToList();
            List<double> yValues = assetAnalysisCnxMeasurementGraphData.Select(x => x.TemperatureCompensatedResistanceValue).ToList();

            // These hold state 0 and 1 readings: compensated points are drawn
            // only for valid readings.
            List<DateTime> xValuesOnlyForValidCode = assetAnalysisCnxMeasurementGraphData.Where(x => x.StateCode == 1 || x.StateCode == 0).Select(x => x.CapturedDate).ToList();
            List<double> yValuesOnlyForValidCode = assetAnalysisCnxMeasurementGraphData.Where(x => x.StateCode == 1 || x.StateCode == 0).Select(x => x.TemperatureCompensatedResistanceValue).ToList();
            CompensatedResistanceSeriesForPointGraph = new XyDataSeries<DateTime, double>();
            CompensatedResistanceSeriesForPointGraph.Append(xValuesOnlyForValidCode.ToArray(), new[] { yValuesOnlyForValidCode });
            CompensatedResistanceSeriesForPointGraph.AcceptsUnsortedData = true;

            CompensatedResistanceSeries = new XyDataSeries<DateTime, double>();
            CompensatedResistanceSeries.Append(xValues.ToArray(), new[] { yValues });
            CompensatedResistanceSeries.AcceptsUnsortedData = true;

            // Redraws the surface with its ranges zoomed to fit the compensated data.
            CompensatedResistanceSeries.InvalidateParentSurface(RangeMode.ZoomToFit, true);
        }

        #endregion

        /// <summary>
        /// Clears the series and sets them to null through their properties, so a PropertyChanged
        /// notification is raised for each one.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            ResistanceSeries.Clear();
            ResistanceSeries = null;
            ResistanceSeriesForPointGraph.Clear();
            ResistanceSeriesForPointGraph = null;
            CompensatedResistanceSeries?.Clear();
            CompensatedResistanceSeries = null;
        }
    }
}
