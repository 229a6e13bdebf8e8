/*
 * Works out the preview image path for an asset type, using the base class lookup. When the asset
 * type is a folder and there is no default composite view id, it uses the no-image icon instead.
 * An empty path is exposed to bindings as DependencyProperty.UnsetValue.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.Assets.Default;
using System.Windows;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    /// <summary>
    /// Provides methods to create asset image preview for Inspection rounds
    /// </summary>
    internal class InspectionRoundSelectedAssetImagePreviewViewModel : AssetPropertiesBase
    {
        private string _imagePath;

        public InspectionRoundSelectedAssetImagePreviewViewModel(string defaultCompositeViewId, string assetTypeId)
            : base (defaultCompositeViewId, assetTypeId)
        {
            ImagePath = GetImagePath(false);
            // The folder check runs after GetImagePath, so it overrides whatever path that lookup
            // returned.
            if (_assetType == AssetType.Folder && string.IsNullOrEmpty(_defaultCompId))
            {
                ImagePath = @"/ZenmeRex.UserControls;component/Themes/Icons/Assets/Asset_NoImage.png";
            }
        }

        public object ImagePath 
        {
            get
            {
                // An empty or null path becomes UnsetValue, which WPF bindings treat as having no
                // value.
                if (string.IsNullOrEmpty(_imagePath))
                {
                    return DependencyProperty.UnsetValue;
                }
                return _imagePath;
            }
            set
            {
                // Non-string values, including null, are ignored, and the existing path is kept
                // without a change notification.
                if (!(value is string))
                {
                    return;
                }
                
                _imagePath = value.ToString();
                RaisePropertyChanged("ImagePath");
            }
        }
    }
}
