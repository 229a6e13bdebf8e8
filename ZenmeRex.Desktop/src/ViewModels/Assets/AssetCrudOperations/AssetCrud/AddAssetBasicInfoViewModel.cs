/*
 * Builds the basic-information part of the add-asset form. The constructor stores the container
 * path and turns each AssetType enum value into a combo item, using a label from the asset helper.
 * It then preselects the Other entry and reads the "Asset Tagging" toggle into
 * IsFeatureToggleEnabled. Changes to the selection and to the flag raise property-changed
 * notifications so bound controls refresh. Disposing empties the type list and then drops it, so
 * the list cannot be used after disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Catel.Data;
using Catel.IoC;

using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Factory.Interface;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class AddAssetBasicInfoViewModel : AssetBasicInfoBaseViewModel, IAddAssetBasicInfoViewModel
    {
        #region Private Properties

        private readonly IFeatureToggleService _featureToggleService;
        private AssetTypeComboboxViewModel _assetTypeComboSelectedItem;
		private bool _isInternetConnected;
		private bool _isFeatureToggleEnabled;

		#endregion

		#region Protected Methods

		/// <summary>
		/// Clears the list before setting the property to null, so anything still holding the same
		/// List instance sees it empty. After this, AssetTypes is null.
		/// </summary>
		protected override void OnDispose(bool disposing)
        {
            AssetTypes.Clear();
            AssetTypes = null;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Holds one item per AssetType value, in the order Enum.GetValues returns them, filled
        /// once in the constructor.
        /// </summary>
        public List<AssetTypeComboboxViewModel> AssetTypes { get; set; }

        /// <summary>
        /// Read by AssetAddControlViewModel when saving, to map the chosen type to an asset type
        /// id. Every assignment raises a notification, even when the value is unchanged.
        /// </summary>
        public AssetTypeComboboxViewModel AssetTypeComboSelectedItem
        {
            get
            {
                return _assetTypeComboSelectedItem;
            }
            set
            {
                _assetTypeComboSelectedItem = value;
                RaisePropertyChanged("AssetTypeComboSelectedItem");
            }
        }
		/// <summary>
		/// True when the toggle service reports that "Asset Tagging" is not to be toggled.
		/// </summary>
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
		#endregion

		#region Constructor
		public AddAssetBasicInfoViewModel(IAssetHelper _assetHelper, string containerPath)
        {
            AssetContainerPath = containerPath;

            var containerTypeStatusCollection = Enum.GetValues(typeof(AssetType)).Cast<AssetType>();

            AssetTypes = new List<AssetTypeComboboxViewModel>();

            foreach (var assetType in containerTypeStatusCollection)
            {
                // The display text comes from the helper's resource lookup, and the enum value is
                // kept alongside it for saving.
                var assetTypeItem = new AssetTypeComboboxViewModel(_assetHelper.GetResourceStringForAssetType(assetType), assetType);
                AssetTypes.Add(assetTypeItem);
            }

            // Stays null if AssetType.Other has no entry, and saving reads this item without a
            // null check.
            AssetTypeComboSelectedItem = AssetTypes.FirstOrDefault(x => x.AssetTypeValue == ZenmeRex.ModelEntities.AssetType.Other);
            var fcServicesFactory = this.GetServiceLocator().ResolveType<IFcServicesFactory>();
            _featureToggleService = this.GetServiceLocator().ResolveType<IFeatureToggleService>();
            // Sets the backing field directly, so no change notification fires here. The value is
            // in place before any view binds to it.
            _isFeatureToggleEnabled = !_featureToggleService.IsFeatureToBeToggled("Asset Tagging");

		}
        #endregion
    }
}
