/*
 * Builds a resistance-over-time chart for a set of measurement ids and captures the rendered chart
 * as a bitmap. The constructor loads the records through the report service and picks the largest
 * magnitude among them. It then hands the records to PrepareGraphData, which fills parallel time
 * and value lists that LoadGraphData turns into a SciChart series. When the view fires
 * UserControlInitialzed, OnInitialized renders the control into GraphImage, deferred through the
 * dispatcher unless IsTestInstance is set. The two comparers decide how records are grouped: by
 * calendar day, or by exact timestamp when all records fall on one day.
 */
using DevExpress.XtraPrinting.Native;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.Services;
using ZenmeRex.Services.Reports;
using ZenmeRex.Utils;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ResistanceGraphViewModel : ZenmeRexViewModelBase, IResistanceGraphViewModel
    {
        private IRange _xVisibleRange;
        /// <summary>
        /// Replaces the series instead of clearing it, so bindings receive a new instance through
        /// the SeriesList setter. Unsorted data must be accepted because PrepareGraphData orders
        /// points by value inside each group rather than by time. ZoomToFit then rescales the axes
        /// to the new points.
        /// </summary>
        private void LoadGraphData(List<DateTime> dtList, List<double> values)
        {
            SeriesList = new XyDataSeries<DateTime, double>();
            SeriesList.AcceptsUnsortedData = true;
            SeriesList.Append(dtList, new[] { values });
            SeriesList.InvalidateParentSurface(RangeMode.ZoomToFit, true);
        }

        /// <summary>
        /// Starts empty so the chart has a series to bind to before the constructor replaces it in
        /// LoadGraphData.
        /// </summary>
        private IDataSeries<DateTime, double> _seriesList = new XyDataSeries<DateTime, double>();
        public ResistanceGraphViewModel(List<string> measIds,IReportService _reportService)
        {
            
            List<IResistanceGraphModel> modelLst = _reportService.GetResistanceGraphModel(measIds);
            List<string> mgnList = new List<string>();
            List<DateTime> dateTimeList = new List<DateTime>();
            var convertedValues = new List<double>();
            foreach (var item in modelLst)
            {
                mgnList.Add(item.Magnitude);
            }
            // Every value is later converted into this one magnitude so the whole series shares a
            // single unit, and MagnitudeText labels that unit.
            var highestMagnitude = CnxUtils.Instance.DecideHighestMagnitude(mgnList);
            // Sorting by ticks first makes the groups come out in time order, because Distinct
            // keeps the first element it meets for each key.
            modelLst = modelLst.OrderBy(y => y.ModifiedDate.Ticks).ToList();
            var distinctRes = modelLst.Distinct(new DayComparer()).ToList();
            // With two or more calendar days, points are grouped per day. With one day or no
            // records at all, grouping falls back to exact timestamps, so same-day readings stay
            // separate keys.
            if (distinctRes.Count > 1)
            {
                PrepareGraphData(modelLst, dateTimeList, convertedValues, highestMagnitude);
            }
            else
            {
                PrepareGraphData(modelLst, dateTimeList, convertedValues, highestMagnitude, true);
            }
            LoadGraphData(dateTimeList, convertedValues);
            MagnitudeText = CnxUtils.Instance.ConvertMagnitudeEnumToSymbol(highestMagnitude)+"Ω";

            UserControlInitialzed = new RelayCommand(OnInitialized);
        }

        /// <summary>
        /// Appends to the caller's lists in place and keeps dateTimeList and convertedValues
        /// index-aligned. For example, two readings in one group with values 5 and 3 are added as 3
        /// and then 5, each with its own local time, so times inside a group may run backwards.
        /// </summary>
        private void PrepareGraphData(List<IResistanceGraphModel> modelList, List<DateTime> dateTimeList, List<double> convertedValues, Magnitude magnitude,bool isSameDayMeasurements =false)
        {
            List<IResistanceGraphModel> distinctDayList = null;
            if (isSameDayMeasurements)
            {
                distinctDayList = modelList.Distinct(new DayTimeComparer()).ToList();
            }else
            {
                distinctDayList = modelList.Distinct(new DayComparer()).ToList();
            }
            foreach (var item in distinctDayList)
            {
                List<IResistanceGraphModel> currentDayRecord = null;
                if (isSameDayMeasurements)
                {
                    // In same-day mode each key collects only the records whose timestamp matches
                    // it to the tick.
                    currentDayRecord = modelList.FindAll(x => (x.ModifiedDate.Ticks == item.ModifiedDate.Ticks));
                }
                else
                {
                    // Matches year, month and day the same way DayComparer does, so each key
                    // collects every record of its calendar day.
                    currentDayRecord = modelList.FindAll(x => (x.ModifiedDate.Year == item.ModifiedDate.Year && x.ModifiedDate.Month == item.ModifiedDate.Month && x.ModifiedDate.Day == item.ModifiedDate.Day));
                }
                var record = new List<Tuple<double,DateTime>>();
                foreach (var model in currentDayRecord)
                {
                    // When the chosen magnitude is NONE, values are plotted as stored, with no
                    // unit conversion.
                    if (magnitude != Magnitude.BLE_READING_MAGNITUDE_NONE)
                    {
                        // Converts each value from the record's own magnitude string into the
                        // chosen magnitude. Time is made local only here, after grouping, so the
                        // grouping above uses ModifiedDate as stored.
                        record.Add(Tuple.Create(CnxUtils.Instance.ConvertResistanceUnits(magnitude, CnxUtils.Instance.ConvertMagnitudeStringToEnum(model.Magnitude), model.MeasValue), model.ModifiedDate.ToLocalTime()));
                    }else
                    {
                        record.Add(Tuple.Create(model.MeasValue, model.ModifiedDate.ToLocalTime()));
                    }
                    
                }
                // Item1 is the value, so points within a group are ordered by resistance, not by
                // time.
                foreach (var point in record.OrderBy(x=>x.Item1))
                {
                    convertedValues.Add(point.Item1);
                    dateTimeList.Add(point.Item2);
                }
                    
            }
        }
        /// <summary>
        /// Draws the user control into a high-resolution bitmap. Width is fixed at 668 units
        /// whatever the measured bounds are. Pixel size is units × dpi / 96, so the width is 668 ×
        /// 630 / 96 = 4383.75, truncated to 4383 pixels, while the height scales by 450 / 96.
        /// </summary>
        private void UpdateGrpahImage(object obj)
        {
            UserControl userControlInstance = obj as UserControl;
            if (userControlInstance == null)
            {
                return;
            }
            Double dpi1 = 630;
            Double dpi2 = 450;
            Rect bounds = VisualTreeHelper.GetDescendantBounds(userControlInstance);
            bounds.Width = 668;
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)(bounds.Width * dpi1 / 96),
                                 (int)(bounds.Height * dpi2 / 96),
                                 dpi1,
                                 dpi2,
                                 PixelFormats.Pbgra32);
            DrawingVisual dv = new DrawingVisual();
            // Painting through a VisualBrush onto a rectangle at the origin draws the control
            // without its offset in the parent. The using block closes the context, which has to
            // happen before Render is called.
            using (DrawingContext ctx = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(userControlInstance);
                ctx.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), bounds.Size));
            }

            rtb.Render(dv);

            GraphImage = rtb;
        }

        private void OnInitialized(object obj)
        {
            // Access userControl when it is confifured fully.
            if (!IsTestInstance)
            {
                // Loaded priority queues the capture behind pending layout work, so the bounds and
                // chart content are in place when it runs.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(()=> UpdateGrpahImage(obj)));
            }
            else
            {
                // Test instances skip the dispatcher and capture immediately on the calling
                // thread.
                UpdateGrpahImage(obj);
            }
        }

        public IRange XVisibleRange { 
            get { return this._xVisibleRange; }
            set
            {
                // Notifies only when a different range object is assigned.
                if (this._xVisibleRange != value)
                {
                    this._xVisibleRange = value;
                    OnPropertyChanged("XVisibleRange");
                }
            }
        }
        
        public ICommand UserControlInitialzed { get; set; }
        /// <summary>
        /// The setter notifies on every assignment, even when the same series is assigned again.
        /// </summary>
        public IDataSeries<DateTime, double> SeriesList { get { return _seriesList; } set
            {
                _seriesList = value;
                RaisePropertyChanged("SeriesList");
            } }
        public string MagnitudeText { get; set; }

        /// <summary>
        /// Written only by UpdateGrpahImage. It holds the most recent capture and stays null until
        /// the view has initialized.
        /// </summary>
        public BitmapSource GraphImage { get; set; }

        public bool IsTestInstance { get; set; }


    }
    /// <summary>
    /// Treats two records as equal when their timestamps agree down to the millisecond, comparing
    /// the parts of ModifiedDate one by one. The DateTime Kind plays no part in the comparison.
    /// </summary>
    public class DayTimeComparer : IEqualityComparer<IResistanceGraphModel>
    {
        public bool Equals(IResistanceGraphModel x, IResistanceGraphModel y)
        {
            if (x.ModifiedDate.Year == y.ModifiedDate.Year)
            {
                if (x.ModifiedDate.Month == y.ModifiedDate.Month)
                {
                    if (x.ModifiedDate.Day == y.ModifiedDate.Day)
                    {
                        if (x.ModifiedDate.Hour == y.ModifiedDate.Hour)
                        {
                            if (x.ModifiedDate.Minute == y.ModifiedDate.Minute)
                            {
                                if (x.ModifiedDate.Second == y.ModifiedDate.Second)
                                {
                                    if (x.ModifiedDate.Millisecond == y.ModifiedDate.Millisecond)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                }
                                else
                                {
                                    return false;
                                }

                            }
                            else
                            {
                                return false;
                            }

                        }
                        else
                        {
                            return false;
                        }

                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }

        public int GetHashCode(IResistanceGraphModel obj)
        {
            // Year × 100 + Month puts every record of a month in one hash bucket. This stays
            // consistent with Equals, because equal records always share year and month, and
            // Equals makes the finer distinctions.
            return obj.ModifiedDate.Year * 100 + obj.ModifiedDate.Month;
        }
    }
    /// <summary>
    /// Treats two records as equal when their calendar day matches, ignoring the time of day.
    /// </summary>
    public class DayComparer : IEqualityComparer<IResistanceGraphModel>
    {
        public bool Equals(IResistanceGraphModel x, IResistanceGraphModel y)
        {
            if (x.ModifiedDate.Year == y.ModifiedDate.Year)
            {
                if (x.ModifiedDate.Month == y.ModifiedDate.Month)
                {
                    if (x.ModifiedDate.Day == y.ModifiedDate.Day)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }

        public int GetHashCode(IResistanceGraphModel obj)
        {
            // Uses the same month-level hash as DayTimeComparer. For example, month 3 of year Y
            // hashes to Y × 100 + 3, and Equals then separates the days within it.
            return obj.ModifiedDate.Year*100+obj.ModifiedDate.Month;
        }
    }
}
