/*
 * Holds one chosen filter as a display name plus its category. UpdateFilterList in the filter
 * panel uses this pair to find and uncheck the matching option; the name raises change
 * notification, the category does not.
 */
using System;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using GalaSoft.MvvmLight.Ioc;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Default
{
    /// <summary>
    /// View model for Asset selected search filters (Ex: Normal, Caution, Alert for Status Filter,
    /// Building, Motor, etc for Asset Type Filter)
    /// </summary>
    public class AssetSelectedFilterViewModel : ZenmeRexViewModelBase, IAssetSelectedFilterModel
    {
        #region Member
        private string _selectedFilterName;
        #endregion

        #region Constructor

        /// <summary>
        /// The name must equal an option's FilterName for UpdateFilterList to find that option.
        /// </summary>
        public AssetSelectedFilterViewModel(string selectedFilterName, AssetFilterTypes selectedFilterType)
        {
            
            SelectedFilterName = selectedFilterName;
            SelectedFilterType = selectedFilterType;
        }
        #endregion
        public string SelectedFilterName
        {
            get
            {
                return _selectedFilterName;
            }
            set
            {
                _selectedFilterName = value;
                RaisePropertyChanged(nameof(SelectedFilterName));
            }
        }

        /// <summary>
        /// Auto-property, so a later change is not announced to bindings.
        /// </summary>
        public AssetFilterTypes SelectedFilterType
        {
            get; set;
        }

    }
}
