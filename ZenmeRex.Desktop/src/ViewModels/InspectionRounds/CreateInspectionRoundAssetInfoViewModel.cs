/*
 * Gives the asset step of the create flow its edit behaviour: each delete or rename hook from
 * InspectionRoundBaseAssetInfoViewModel is forwarded to the selected-assets view model held in
 * _inspectionRoundSelectedAssetsViewModel. Every hook checks that field for null first, so a call
 * made before the field is set, or after disposal, does nothing.
 */
using ZenmeRex.Desktop.Services.InspectionRounds.Interface;
using ZenmeRex.ModelEntities.InspectionRounds;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    internal class CreateInspectionRoundAssetInfoViewModel : InspectionRoundBaseAssetInfoViewModel, Interface.ICreateInspectionRoundAssetInfoViewModel
    {
        #region - Methods -

        protected override void OnDeleteSelectedTestPoint(string assetId, string testPointId)
        {
            if (_inspectionRoundSelectedAssetsViewModel != null)
            {
                _inspectionRoundSelectedAssetsViewModel.DeleteSelectedTestPoint(assetId, testPointId);
            }
        }

        protected override void OnUpdateTestPointDetails(string assetId, string testPointId, string testPointName)
        {
            if (_inspectionRoundSelectedAssetsViewModel != null)
            {
                _inspectionRoundSelectedAssetsViewModel.UpdateTestPointDetails(assetId, testPointId, testPointName);
            }
        }

        protected override void OnDeleteSelectedAssets(List<string> assetIds)
        {
            if (_inspectionRoundSelectedAssetsViewModel != null)
            {
                _inspectionRoundSelectedAssetsViewModel.DeleteSelectedAssets(assetIds);
            }
        }

        protected override void OnUpdateAssetData(string assetId, string assetName)
        {
            if (_inspectionRoundSelectedAssetsViewModel != null)
            {
                _inspectionRoundSelectedAssetsViewModel.UpdateAssetDetails(assetId, assetName);
            }
        }
        #endregion

        #region - Constructors -

        /// <summary>
        /// All setup happens in the base constructor, which receives the creator service.
        /// </summary>
        public CreateInspectionRoundAssetInfoViewModel(IInspectionRoundViewModelCreator inspectionRoundViewModelCreator) : base(inspectionRoundViewModelCreator)
        {           
        }
        #endregion

        #region - Methods -       

        protected override void OnDispose(bool disposing)
        {
            // Disposing and then clearing the reference turns every later forwarded call into a
            // no-op through the null checks above, and a second dispose finds nothing to release.
            _inspectionRoundSelectedAssetsViewModel?.Dispose();
            _inspectionRoundSelectedAssetsViewModel = null;            
        }        
        #endregion
    }    
}
