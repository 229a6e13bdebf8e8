/*
 * Collects live readings into three SciChart XY series, one each for resistance, resistance state
 * and voltage, and exposes them with three visible axis ranges as bindable properties. Each update
 * method creates its series on the first call, appends one x,y point, and then assigns the series
 * to its bound property so the chart is notified. The series are kept for the view model's
 * lifetime, so points build up across calls, and nothing here clears them.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using SciChart.Charting.Model.DataSeries;
using SciChart.Data.Model;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Live data graph view model.
    /// </summary>
    public class LiveDataGraphViewModel : ZenmeRexCatelViewModelBase
    {
        public LiveDataGraphViewModel() : base(null)
        {
            // Each range starts as a new DoubleRange instance, so the axis bindings have an object
            // rather than null before any point arrives.
            VisibleRangeForTime = new DoubleRange();
            VisibleRangeForResistance = new DoubleRange();
            VisibleRangeForVoltage = new DoubleRange();
        }

        public void UpdateDataAndDrawTheGraph(double xSeries, double ySeries)
        {
            // The series is created only on the first point. Later calls reuse it, so each call
            // grows the same series by one point.
            if (_series == null)
            {
                _series = new XyDataSeries<double, double>();
                // Unsorted X is allowed so readings arriving out of order are still appended.
                _series.AcceptsUnsortedData = true;
                _series.SeriesName = "Live Data Graph";
            }

            _series.Append(xSeries, ySeries);

            // Assigned again on every point; the setter raises a change each time even though the
            // instance is the same.
            DataSeriesForResistance = _series;
            DataSeriesForResistance.AcceptsUnsortedData = true;
        }

        /// <summary>
        /// Same pattern as the resistance graph, with its own series that is created on first use.
        /// </summary>
        public void UpdateDataAndDrawResistanceStateGraph(double xSeries, double ySeries)
        {
            if (_seriesForResistanceState == null)
            {
                _seriesForResistanceState = new XyDataSeries<double, double>();
                _seriesForResistanceState.AcceptsUnsortedData = true;
                _seriesForResistanceState.SeriesName = "Live Data Graph";
            }

            // With unsorted data accepted, calls with (0.5, 12.3) and then (0.2, 12.1) are both
            // appended, in that order.
            _seriesForResistanceState.Append(xSeries, ySeries);

            // After the first call the property already holds this same instance, so reassigning
            // it serves only to raise a change for each appended point.
            DataSeriesForResistanceState = _seriesForResistanceState;
            DataSeriesForResistanceState.AcceptsUnsortedData = true;
        }

        public void UpdateDataAndDrawVoltageGraph(double xSeries, double ySeries)
        {
            if (_seriesForVoltage == null)
            {
                _seriesForVoltage = new XyDataSeries<double, double>();
                // Unlike the other two series, this one keeps SciChart's default that X values
                // arrive in order.
                _seriesForVoltage.SeriesName = "Live Voltage Graph";
            }

            // Because this series keeps the sorted default, callers need to pass X values in
            // ascending order, for example 1.0 and then 2.0.
            _seriesForVoltage.Append(xSeries, ySeries);

            DataSeriesForVoltage = _seriesForVoltage;
        }

        /// <summary>
        /// None of the setters compares the old and new values, so assigning the same series or
        /// range still notifies the bindings.
        /// </summary>
        public IDataSeries DataSeriesForVoltage
        {
            get { return _dataSeriesForVoltage; }
            set
            {
                _dataSeriesForVoltage = value;
                RaisePropertyChanged("DataSeriesForVoltage");
            }
        }

        public IDataSeries DataSeriesForResistance
        {
            get { return _dataSeriesForResistance; }
            set
            {
                _dataSeriesForResistance = value;
                RaisePropertyChanged("DataSeriesForResistance");
            }
        }

        public IDataSeries DataSeriesForResistanceState
        {
            get { return _dataSeriesForResistanceState; }
            set
            {
                _dataSeriesForResistanceState = value;
                RaisePropertyChanged("DataSeriesForResistanceState");
            }
        }

        public DoubleRange VisibleRangeForTime
        {
            get { return _visibleRangeForTime; }
            set
            {
                _visibleRangeForTime = value;
                RaisePropertyChanged("VisibleRangeForTime");
            }
        }

        public DoubleRange VisibleRangeForResistance
        {
            get { return _visibleRangeForResistance; }
            set
            {
                _visibleRangeForResistance = value;
                RaisePropertyChanged("VisibleRangeForResistance");
            }
        }

        public DoubleRange VisibleRangeForVoltage
        {
            get { return _visibleRangeForVoltage; }
            set
            {
                _visibleRangeForVoltage = value;
                RaisePropertyChanged("VisibleRangeForVoltage");
            }
        }

        public bool IsRampMode
        {
            get { return _isRampMode; }
            set
            {
                _isRampMode = value;
                RaisePropertyChanged("IsRampMode");
            }
        }

        #region Fields

        /// <summary>
        /// These are the values the chart binds to. After the first point, each one holds the same
        /// object as its typed series field below.
        /// </summary>
        private IDataSeries _dataSeriesForResistance;
        private IDataSeries _dataSeriesForResistanceState;
        private IDataSeries _dataSeriesForVoltage;
        /// <summary>
        /// Only the property setters change these ranges; the update methods never touch them.
        /// </summary>
        private DoubleRange _visibleRangeForTime;
        private DoubleRange _visibleRangeForVoltage;
        private DoubleRange _visibleRangeForResistance;
        private bool _isRampMode;

        /// <summary>
        /// These are the typed series that points are appended to. Each stays null until its update
        /// method is first called.
        /// </summary>
        private XyDataSeries<double, double> _seriesForResistanceState;
        private XyDataSeries<double, double> _series;
        private XyDataSeries<double, double> _seriesForVoltage;

        #endregion
    }
}
