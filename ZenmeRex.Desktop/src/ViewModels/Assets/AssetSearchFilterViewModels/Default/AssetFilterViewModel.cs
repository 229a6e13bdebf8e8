using System;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Default
{
    /// <summary>
    /// View model for Asset search filters (Ex: Normal, Caution, Alert for Status Filter,
    /// Building, Motor, etc for Asset Type Filter)
    /// </summary>
    public class AssetFilterViewModel : ZenmeRexViewModelBase
    {
        #region Members

        private string _filterName;
        private bool _isChecked;
        /// <summary>
        /// Options start enabled; every other field keeps its default.
        /// </summary>
        private bool _isEnabled = true;
        #endregion

        #region Constructor
        public AssetFilterViewModel()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Name of the filter
        /// </summary>
        public string FilterName
        {
            get
            {
                return _filterName;
            }
            set
            {
                _filterName = value;
                RaisePropertyChanged(nameof(FilterName));
            }
        }

        /// <summary>
        /// Gets or sets whether the option is checked or not
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // No equality check, so assigning the same value still raises PropertyChanged.
                _isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }

        /// <summary>
        /// Gets or sets whether the option is enabled or disabled
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        #endregion
    }
}
