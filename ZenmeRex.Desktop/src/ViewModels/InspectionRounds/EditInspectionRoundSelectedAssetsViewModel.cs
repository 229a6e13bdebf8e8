using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    /// <summary>
    /// This View Model Class is used for Edit Inspection Round Selected Assets based on the assets from which the inspection round is created.
    /// </summary>
    internal class EditInspectionRoundSelectedAssetsViewModel : InspectionRoundSelectedAssetsViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditInspectionRoundSelectedAssetsViewModel" /> class.
        /// </summary>
        /// <param name="assetData">The asset data.</param>
        /// <param name="selectedAssetOrder">The selected asset order.</param>
        public EditInspectionRoundSelectedAssetsViewModel(IList<IEditIRAsset> assetData, List<string> selectedAssetOrder, IAsyncUtilsSingleton asyncUtilsSingleton) : base(assetData, selectedAssetOrder, asyncUtilsSingleton)
        {
            
        }

        /// <summary>
        /// Updates the initial data test point availability.
        /// </summary>
        /// <param name="selectedDataFrameworkBaseItemViewModel">The selected data framework base item view model.</param>
        protected override void UpdateInitialDataTestPointAvailability(ISelectedDataFrameworkBaseItemViewModel selectedDataFrameworkBaseItemViewModel)
        {
            // FirstOrDefault returns null when no asset data matches the selected id, and the next
            // line then throws on IsExpandable.
            var assetIRDetails = _assetData.FirstOrDefault(x => x.AssetId.Equals(selectedDataFrameworkBaseItemViewModel.SelectedItemId));
            (selectedDataFrameworkBaseItemViewModel as IInspectionRoundSelectedAssetViewModel).IsTestPointAvailable = assetIRDetails.IsExpandable;
        }
    }
}
