/*
 * Base class for a selectable measurement row in report selection. It snapshots the measurement's
 * modified date for grouping, exposes ids and names from the data, and announces selection changes
 * through a static event shared by all instances.
 */
using ZenmeRex.Base.Default;
using System;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using GalaSoft.MvvmLight;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.ReportMeasurementSelection
{
    public class ReportSelectionBaseViewModel: ZenmeRexViewModelBase
    {
        /// <summary>
        /// The event is static, so one handler hears every row, and handlers stay referenced until
        /// they unsubscribe. The sender argument carries the new boolean state and the event
        /// argument carries the row.
        /// </summary>
        public static event EventHandler<ReportSelectionBaseViewModel> OnSelectionChanged;
        /// <summary>
        /// Captured once at construction; later changes to the data's DateModified do not move the
        /// row between groups.
        /// </summary>
        private readonly DateTime _groupingDate;
        private bool _isSelected;

        protected IReportMeasurementsBaseData _reportMeasurementData;

        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);
        }

        public ReportSelectionBaseViewModel(IReportMeasurementsBaseData reportMeasurementBaseData)
        {
            _reportMeasurementData = reportMeasurementBaseData;

            // The data is dereferenced here, so a null argument throws during construction.
            _groupingDate = _reportMeasurementData.DateModified;
        }

        public DateTime GroupingDate
        {
            // Drops the time of day, so all rows modified on the same calendar day share a group.
            get { return _groupingDate.Date; }
        }

        public virtual string MeasurementFileName
        {
            get
            {
                return _reportMeasurementData.OriginalName;
            }
            
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // The static event fires only on a real change, but PropertyChanged is raised on
                // every set.
                if (_isSelected != value)
                {
                    _isSelected = value;

                    if (OnSelectionChanged != null)
                        OnSelectionChanged(_isSelected, this);
                }

                RaisePropertyChanged("IsSelected");
            }
        }

        public virtual DateTime ModifiedDate
        {
            get
            {
                return _reportMeasurementData.DateModified;
            }
        }

        public string MeasurementDetailId
        {
            get
            {
                return _reportMeasurementData.MeasurementDetailId;
            }
        }

        public string AssetNameDisplay
        {
            get
            {
                return _reportMeasurementData.AssetName;
            }
        }
    }
}
