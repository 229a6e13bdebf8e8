/*
 * Dialog that adds a test point under an existing asset. Saving builds a new active Asset whose
 * parent is the op id from the base class and whose root asset and container ids come from the
 * constructor. It stores the asset through the asset service, then lets the base mark the save and
 * close. GetAssetModel returns the asset built by the last save, and null before any save.
 */
using System;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class AddTestPointComponentViewModel : AddRenameTestPointComponentBaseViewModel
    {
        #region PrivateVariables

        private string _rootAssetId;

        protected string _containerId;

        private IAsset _asset;

        #endregion //PrivateVariables

        #region ProtectedFunctions

        /// <summary>
        /// The model is built and stored in _asset before CreateAsset runs. If that call throws,
        /// the base is never reached, so IsSavePerformed stays false even though GetAssetModel
        /// returns the unsaved asset.
        /// </summary>
        protected override void OnSaveCommand(object obj)
        {
            var assetModel = CreatetestPointModel();
            _assetService.CreateAsset(assetModel);
            base.OnSaveCommand(obj);
        }

        /// <summary>
        /// This function creates a test point model.
        /// </summary>
        private IAsset CreatetestPointModel()
        {
            // Each save makes a fresh Asset with a new Guid id, replacing any earlier one in
            // _asset.
            _asset = new Asset();
            _asset.AssetId = Guid.NewGuid().ToString();
            _asset.AdminDesc = NewName;
            _asset.AssetNum = 0;
            _asset.PhaseNum = 0;
            _asset.RootAssetId = _rootAssetId;
            // The parent is the op id given to the base constructor, while the root comes
            // separately from rootAssetId.
            _asset.ParentAssetId = _opId;
            _asset.OrganizationId = _orgId;
            _asset.ContainerId = _containerId;
            _asset.ObjectStatusId = _enumMappingservice.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
            // The created and modified times are read by two separate DateTime.UtcNow calls, so
            // they can differ by a few ticks.
            _asset.CreatedDate = DateTime.UtcNow;
            _asset.ModifiedDate = DateTime.UtcNow;
            // Marks the record as newly created locally.
            _asset.DataStatus = LocalDataStatus.New;
            return _asset;
        }
        #endregion //ProtectedFunctions

        #region Constructor
        public AddTestPointComponentViewModel(string opId, string rootAssetId, string containerId)
            : base(opId)
        {
            ButtonContent = LanguageLookup.GetString("ADD");
            Title = LanguageLookup.GetString("ADD_TEST_POINT");
            _rootAssetId = rootAssetId;
            _containerId = containerId;
        }
        #endregion

        /// <summary>
        /// Returns the model from the most recent save, or null if Add was never executed.
        /// </summary>
        public IAsset GetAssetModel()
        {
            return _asset;
        }
        
    }
}
