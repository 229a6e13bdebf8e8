/*
 * Wraps an asset display model as a bindable view model that exposes its description, number,
 * serial number, severity color and an image source. The base class resolves the asset type,
 * severity color and default composite view id first. The constructor then takes the base image
 * path and overrides it with a fixed icon for assets with no id, no type id, or type Other without
 * a composite view.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using System;
using System.Windows;

namespace ZenmeRex.Services.Assets.Default
{
    public class AssetDisplayViewModel : AssetPropertiesBase
    {
        private string _imagePath;
        private string _assetDescription;
        private string _assetSerialNumber;
        private bool _isFeatureToggleEnabled;

        /// <summary>
        /// By the time this body runs, the base constructor has already set _assetType,
        /// _severityColor and _defaultCompId, and GetImagePath relies on those fields.
        /// </summary>
        public AssetDisplayViewModel(IAssetDisplayModel assetDisplay) : base(assetDisplay)
        {
            AssetDescription = assetDisplay?.AssetDescription;
            AssetNumber = assetDisplay?.AssetNumber;
            ImagePath = GetImagePath(false);
            AssetSerialNumber = assetDisplay?.AssetSerialNumber;

            // The checks run in order and the first match wins: no asset id gives the folder icon,
            // an id without a type id gives the test-point icon, and type Other without a
            // composite view id gives the no-image icon. A null assetDisplay always takes the
            // first branch, so the unguarded assetDisplay.AssetTypeId below only runs with a
            // non-null model.
            if (String.IsNullOrEmpty(assetDisplay?.AssetId))
            {
                ImagePath = @"/ZenmeRex.UserControls;component/Themes/Icons/folder_closed@2x.png";
            }
            else if (assetDisplay?.AssetTypeId == null || String.IsNullOrEmpty(assetDisplay.AssetTypeId))
            {
                ImagePath = @"/ZenmeRex.UserControls;component/Themes/Icons/test-point@2x.png";
            }
            else if (_assetType == AssetType.Other && string.IsNullOrEmpty(_defaultCompId))
            {
                ImagePath = @"/ZenmeRex.UserControls;component/Themes/Icons/Assets/Asset_NoImage.png";
            }
        }

        /// <summary>
        /// The backing field lives in the base class, which fills it from the asset's severity.
        /// </summary>
        public AssetSeverityColor SeverityColor
        {
            get
            {
                return _severityColor;
            }
            set
            {
                _severityColor = value;
                RaisePropertyChanged("SeverityColor");
            }
        }

        /// <summary>
        /// The property is typed object so the getter can return DependencyProperty.UnsetValue for
        /// an empty path, which makes a WPF binding fall back to its own default.
        /// </summary>
        public object ImagePath
        {
            get
            {
                if (string.IsNullOrEmpty(_imagePath))
                    return DependencyProperty.UnsetValue;

                return _imagePath;
            }

            set
            {
                // Null and every non-string value are ignored without a change notification, so
                // assigning null cannot clear an existing path.
                if (!(value is string))
                    return;

                _imagePath = value.ToString();
                RaisePropertyChanged("ImagePath");
            }
        }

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
        /// Unlike the other properties, this one raises no PropertyChanged, so a binding does not
        /// see changes made after construction.
        /// </summary>
        public long? AssetNumber { get; set; }

        public string AssetSerialNumber
        {
            get
            {
                return _assetSerialNumber;
            }
            set
            {
                _assetSerialNumber = value;
                RaisePropertyChanged("AssetSerialNumber");
            }
        }

        public bool IsFeatureToggleEnabled
        {
            get
            {
                return _isFeatureToggleEnabled;
            }
            set
            {
                _isFeatureToggleEnabled = value;
                RaisePropertyChanged("IsFeatureToggleEnabled");
            }
        }

    }
}
