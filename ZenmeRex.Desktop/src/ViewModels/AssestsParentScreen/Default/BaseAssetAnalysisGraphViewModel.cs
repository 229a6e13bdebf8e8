/*
 * Holds bindable chart state for an asset analysis graph: an X position as a DateTime, a Y
 * position as a double, a Y axis title and a flag that hides the selected-measurement annotation.
 * Each setter stores the value and raises PropertyChanged for its own property. No setter checks
 * for equality, so assigning the same value still notifies bindings.
 */
using ZenmeRex.Base.Default;
using SciChart.Charting.Model.ChartData;
using System;
using ZenmeRex.Desktop.ViewModels.Assets;

namespace ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default
{
    public class BaseAssetAnalysisGraphViewModel : ZenmeRexViewModelBase, IBaseAssetAnalysisGraphViewModel
    {
        #region Private Members
        private DateTime _xIndex;
        private double _yIndex;
        /// <summary>
        /// The annotation starts hidden and stays hidden until something sets this flag to false.
        /// </summary>
        private bool _isSelectedMeasurementAnnotationHidden = true;
        private string _axisTitleY = string.Empty;
        #endregion Private Members

        #region Constructor
        public BaseAssetAnalysisGraphViewModel()
        {
        }
        #endregion Constructor

        #region Public Properties
        public bool IsSelectedMeasurementAnnotationHidden
        {
            get
            {
                return _isSelectedMeasurementAnnotationHidden;
            }
            set
            {
                _isSelectedMeasurementAnnotationHidden = value;
                RaisePropertyChanged("IsSelectedMeasurementAnnotationHidden");
            }
        }

        /// <summary>
        /// This property is virtual and get-only with no body here, so it returns null unless a
        /// derived class overrides it. An override maps a SciChart SeriesInfo to the object used as
        /// the tooltip's data context.
        /// </summary>
        public virtual Func<SeriesInfo, object> TooltipDataContext { get; }


        public DateTime XIndex
        {
            get
            {
                return _xIndex;
            }

            set
            {
                _xIndex = value;
                RaisePropertyChanged(nameof(XIndex));
            }
        }

        public double YIndex
        {
            get
            {
                return _yIndex;
            }

            set
            {
                _yIndex = value;
                RaisePropertyChanged(nameof(YIndex));
            }
        }

        public string AxisTitleY
        {
            get
            {
                return _axisTitleY;
            }

            set
            {
                _axisTitleY = value;
                RaisePropertyChanged(nameof(AxisTitleY));
            }
        }
        #endregion Public Properties
    }
}
