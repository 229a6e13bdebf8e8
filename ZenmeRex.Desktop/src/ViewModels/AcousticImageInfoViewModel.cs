/*
 * Shows a list of key/value details about one acoustic measurement's image. The constructor
 * resolves the measurement service and the settings manager, subscribes to length-unit changes and
 * loads the details straight away. Each length-unit change reloads the whole list from the
 * service, so values shown in a length unit follow the current setting. OnDispose removes the
 * subscription so the settings manager no longer keeps this instance alive.
 */
using System.Collections.ObjectModel;
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Settings;

namespace ZenmeRex.Desktop.ViewModels
{
    public class AcousticImageInfoViewModel : ZenmeRexViewModelBase
    {
        private readonly IAcousticMeasurementService _acousticMeasurementService;

        private readonly ISettingsManager _settingsManager;

        private ObservableCollection<KeyValueModel> _imageInfoDetail;

        private string _measurementDetailId;

        #region Constructors

        public AcousticImageInfoViewModel(string detailId)
        {
            _acousticMeasurementService = Catel.IoC.ServiceLocator.Default.ResolveType<IFcServicesFactory>().GetFcService<IAcousticMeasurementService>();
            
            _settingsManager = ServiceLocator.Default.ResolveType<ISettingsManager>();
            // Subscribed before the first load so a unit change is never missed. It must be
            // matched by the removal in OnDispose.
            _settingsManager.LengthUnitSettingsChangedEvent += SettingsManager_LengthUnitSettingsChangedEvent;
            
            _measurementDetailId = detailId;
            GetImageInfo();
        }

        protected override void OnDispose(bool disposing)
        {
            _settingsManager.LengthUnitSettingsChangedEvent -= SettingsManager_LengthUnitSettingsChangedEvent;
            
            // Setting the property raises a change notification, so bound views drop their items
            // too.
            ImageInfoDetail = null;
        }

        #endregion

        #region Properties

        public ObservableCollection<KeyValueModel> ImageInfoDetail
        {
            get => _imageInfoDetail;
            set
            {
                _imageInfoDetail = value;
                RaisePropertyChanged(nameof(ImageInfoDetail));
            }
        }

        #endregion

        #region Methods

        private void GetImageInfo()
        {
            // The service takes the measurement detail id set in the constructor, so that id must
            // be assigned before this runs.
            var imageInfoDetail = _acousticMeasurementService.GetAcousticImageInfo(_measurementDetailId);
            // A fresh collection replaces the old one on every reload. The setter raises a change
            // notification for the new, still empty collection, and the Adds that follow update
            // the view through the collection's own events.
            ImageInfoDetail = new ObservableCollection<KeyValueModel>();
            foreach (var detail in imageInfoDetail) ImageInfoDetail.Add(detail);
        }
        
        private void SettingsManager_LengthUnitSettingsChangedEvent()
        {
            GetImageInfo();
        }

        #endregion
    }
}
