/*
 * Wraps one measurement detail for a comparison list, exposing its file name, capture date,
 * preview bitmap and a loaded IsiImage. The image is fetched through IsiImageWrapper with the
 * temperature unit from the settings manager. An item created unselected starts a background load,
 * while selecting an item whose image is still null loads it synchronously in the IsSelected
 * setter. Disposing drops the detail, preview and image references.
 */
using Catel.IoC;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.Settings;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper;
using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using ZenmeRex.Base.Default;

namespace ZenmeRex.Desktop.ViewModels
{
    public class MeasurementCompareDataViewModel : ZenmeRexViewModelBase
    {
        private bool _isSelected;
        private BitmapSource _preview;
        private IMeasurementDetail _measurementDetail;
        private string _originalFileName;
        private DateTime _captureDate;
        private IsiImage _image;
        private readonly ISettingsManager _settingsManager;

        protected override void OnDispose(bool disposing)
        {
            _preview = null;
            _measurementDetail = null;
            Image = null;
            base.OnDispose(disposing);
        }

        public MeasurementCompareDataViewModel(IMeasurementDetail measurementDetail, bool isSelected = false)
        {
            _measurementDetail = measurementDetail;
            _originalFileName = _measurementDetail?.OriginalFileName;
            // With no detail, the capture date falls back to the current local time.
            _captureDate = _measurementDetail != null ? _measurementDetail.CaptureDate : DateTime.Now;
            // Resolved before IsSelected is assigned, because the setter reads it when it loads
            // the image; if it is null, a null unit is passed.
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            IsSelected = isSelected;
            if (!IsSelected)
            {
                // Runs on a thread-pool task and assigns Image when done, so its change
                // notification is raised from that thread.
                Task.Run(() => { Image = IsiImageWrapper.Instance.GetIsiImage(_measurementDetail, _settingsManager?.SpecifiedTemparatureUnit); });
            }
        }
        
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
                if (Image == null && value)
                {
                    Image = IsiImageWrapper.Instance.GetIsiImage(_measurementDetail, _settingsManager?.SpecifiedTemparatureUnit);
                }
            }
        }
        
        public BitmapSource Preview
        {
            get
            {
                // Cached on first read; if the detail or its preview is null, the next read tries
                // again.
                if (_preview == null)
                {
                    _preview = _measurementDetail?.Preview;
                }
                return _preview;
            }
        }
        
        public string OriginalFileName { get => _originalFileName; set { _originalFileName = value; RaisePropertyChanged("OriginalFileName"); } }

        public DateTime CaptureDate { get => _captureDate; set { _captureDate = value; RaisePropertyChanged("CaptureDate"); } }

        public IsiImage Image { get => _image; set { _image = value; RaisePropertyChanged("Image"); } }
    }
}
