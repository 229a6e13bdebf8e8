/*
 * Base view model carrying an asset's basic descriptive fields for display: type, number,
 * container path, description and serial number. Each property has a private backing field and
 * raises change notification on every set, so derived views refresh their bindings just by
 * assigning values.
 */
using System;
using System.Windows;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities.Assets;

namespace ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels
{
    public class AssetBasicInfoBaseViewModel : ZenmeRexViewModelBase
    {
        #region Members
        private string _assetContainerPath;
        private string _assetDescription;
        /// <summary>
        /// Nullable, so a view can hold an asset whose number is not set.
        /// </summary>
        private long? _assetNumber;
        /// <summary>
        /// Held as display text, not as the AssetType enum used by the filters.
        /// </summary>
        private string _assetType;
        private string _assetSerialNumber;

        #endregion

        #region Constructor
        /// <summary>
        /// Does nothing, so every field starts null until a derived class or a caller assigns it.
        /// </summary>
        public AssetBasicInfoBaseViewModel()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Type of the asset
        /// Ex: Building, Ceiling, Conveyor, etc.
        /// </summary>
        public string AssetType
        {
            get
            {
                return _assetType;
            }
            set
            {
                _assetType = value;
                // The setter compares nothing, so it notifies even when the new value equals the
                // old one.
                RaisePropertyChanged(nameof(AssetType));
            }
        }

        /// <summary>
        /// Asset number assigned to each asset
        /// </summary>
        public long? AssetNumber
        {
            get
            {
                return _assetNumber;
            }
            set
            {
                _assetNumber = value;
                RaisePropertyChanged(nameof(AssetNumber));
            }
        }

        /// <summary>
        /// Path of asset
        /// Ex: ZenmeRex plant - Motor body
        /// </summary>
        public string AssetContainerPath
        {
            get
            {
                return _assetContainerPath;
            }
            set
            {
                // The path is stored exactly as given; no formatting of the container chain
                // happens here.
                _assetContainerPath = value;
                RaisePropertyChanged(nameof(AssetContainerPath));
            }
        }

        /// <summary>
        /// Description that is associated with asset
        /// </summary>
        public string AssetDescription
        {
            get
            {
                return _assetDescription;
            }
            set
            {
                _assetDescription = value;
                RaisePropertyChanged(nameof(AssetDescription));
            }
        }
        /// <summary>
        /// Asset Serial number
        /// </summary>
        public string AssetSerialNumber
        {
            get
            {
                return _assetSerialNumber;
            }
            set
            {
                _assetSerialNumber = value;
                RaisePropertyChanged(nameof(AssetSerialNumber));
            }
        }
        #endregion

    }
}
