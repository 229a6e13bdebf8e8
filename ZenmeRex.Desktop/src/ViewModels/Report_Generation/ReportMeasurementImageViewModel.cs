/*
 * Holds the thermal measurement image for a report widget, which starts at 250 by 175, and passes
 * its palette setting into report options. On dispose, a BitmapImage source has its stream
 * disposed and the reference is dropped.
 */
using System.Windows.Media.Imaging;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportMeasurementImageViewModel : ReportTemplateUtilizationViewModelBase
    {
        private BitmapSource _source;
        protected override void OnDispose(bool disposing)
        {
            (_source as BitmapImage)?.StreamSource?.Dispose();
            _source = null;
            base.OnDispose(disposing);
        }

        public ReportMeasurementImageViewModel() : base()
        {
             Width = 250;
             Height = 175;
        }
        #region Properties

        public BitmapSource Source
        {
            get => _source;
            set
            {
                _source = value;
                RaisePropertyChanged();
            }
        }

        public bool ShowPaletteAndTemperatureScale { get; set; }

        #endregion

        /// <summary>
        /// Unlike the other widgets' SetImageInfoParams, this copies the value as it is, so false
        /// clears a flag set earlier; null options are ignored.
        /// </summary>
        public void SetImageInfoParams(AdvanceReportMeasurementOptions measurmentOptions)
        {
            if (measurmentOptions != null)
            {
                measurmentOptions.ShowPaletteAndTemperatureScale = ShowPaletteAndTemperatureScale;
            }
        }
    }

}
