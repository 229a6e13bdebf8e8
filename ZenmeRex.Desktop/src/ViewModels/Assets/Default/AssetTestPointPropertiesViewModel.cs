/*
 * Holds the bindable display data for one asset tree node: its asset type, resolved from the type
 * id through the enum mapping service, its admin description and its icon path. The constructor
 * fills these fields and computes the unselected icon. The owning tree node later rewrites the
 * icon through ReadImagePath when its selection changes.
 */
using System.Windows;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Services.Assets.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetTestPointPropertiesViewModel : AssetPropertiesBase
    {
        #region Fields
        private string _imagePath;
        private string _assetDescription;
        #endregion
        #region Constructor
        public AssetTestPointPropertiesViewModel(string assetTypeId, string adminDesc)
            : base(null)
        {
            var serviceMapping = CatelServiceLocator.ResolveType<IEnumMappingService>();
            _assetType = serviceMapping.GetAssetTypeFromId(assetTypeId);
            AssetDescription = adminDesc;
            _assetTypeId = assetTypeId;
            _imagePath = ReadImagePath(false);
        }
        #endregion Constructor
        #region methods
        /// <summary>
        /// Both callers go through here: the constructor passes false, and
        /// AssetTestPointViewModel.UpdateImagePath passes the node's current selection state.
        /// </summary>
        public string ReadImagePath(bool isSelected)
        {
            return GetImagePath(isSelected);
        }
        #endregion
        #region Properties
        public string AssetDescription
        {
            get
            {
                return _assetDescription;
            }
            set
            {
                _assetDescription = value;
                RaisePropertyChanged("AssetDescription");
            }
        }
        /// <summary>
        /// Gets or sets the image path.
        /// </summary>
        /// <value>The image path.</value>
        public object ImagePath
        {
            get
            {
                // A null or empty path yields DependencyProperty.UnsetValue, which WPF bindings
                // treat as no value and replace with their fallback.
                if (string.IsNullOrEmpty(_imagePath))
                {
                    return DependencyProperty.UnsetValue;
                }
                else
                {
                    return _imagePath;
                }

            }
            set
            {
                // Non-string values, null included, are dropped without a change notification, so
                // writing back UnsetValue from the getter leaves the stored path unchanged.
                if (!(value is string))
                {
                    return;
                }
                _imagePath = value.ToString();
                RaisePropertyChanged("ImagePath");
            }
        }

        #endregion
    }
}
