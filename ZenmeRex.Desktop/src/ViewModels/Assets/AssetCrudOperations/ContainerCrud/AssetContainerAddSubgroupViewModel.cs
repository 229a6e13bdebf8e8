/*
 * Builds a new asset container under the node whose id was passed in as opId, and saves it through
 * the asset service when the save command runs. The save step creates the entity, adds it, builds
 * the localized confirmation text from the new and parent names, and records the new id. It then
 * hands control to the base save step. The constructor only sets the localized button and header
 * text.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.Language;
using System;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud
{
    /// <summary>
    /// Adds a subgroup under the current node, with _currentopId as the parent container id.
    /// </summary>
    public class AssetContainerAddSubgroupViewModel : AssetContainerAddRenameControlBaseViewModel
    {
        #region private methods

        /// <summary>
        /// Each call makes a fresh GUID id, so two saves with the same name give two separate
        /// containers. All counts start at zero, and the dates share one UTC instant.
        /// </summary>
        private IAssetContainer CreateAssetGroupModelEntity(string parentContId)
        {
            IAssetContainer modelAssetContainer = new AssetContainer();
            DateTime currentDateTime = DateTime.UtcNow;

            modelAssetContainer.AdminDesc = NewName;
            // DateTime.MinValue means no asset sync has been done yet for this container.
            modelAssetContainer.AssetIfModifiedSince = DateTime.MinValue;
            modelAssetContainer.CompositeViewId = string.Empty;
            modelAssetContainer.ContainerId = Guid.NewGuid().ToString();
            modelAssetContainer.CreatedDate = currentDateTime;
            modelAssetContainer.DataStatus = LocalDataStatus.New;
            modelAssetContainer.DownloadedAssetCount = 0;
            modelAssetContainer.TotalAssetCount = 0;
            modelAssetContainer.UpdatedAssetOffset = 0;
            modelAssetContainer.LastLocallyModified = currentDateTime;
            modelAssetContainer.LastModified = currentDateTime;
            modelAssetContainer.ModifiedDate = currentDateTime;
            modelAssetContainer.ObjectStatus = ObjectStatus.Active;
            modelAssetContainer.ObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
            modelAssetContainer.OrganizationId = _orgId;
            // The parent comes from the argument, which OnSaveCommand fills with _currentopId.
            modelAssetContainer.ParentContainerId = parentContId;
            modelAssetContainer.TotalAssetCount = 0;
            modelAssetContainer.UpdatedAssetOffset = 0;

            return modelAssetContainer;
        }
        /// <summary>
        /// Unlike the add group path, exceptions here are not caught and pass to the caller.
        /// </summary>
        protected override void OnSaveCommand(object obj)
        {
            string tempName = _currentNodeName;
            IAssetContainer newAssetContainer = CreateAssetGroupModelEntity(_currentopId);
            _assetService.AddAssetGroup(newAssetContainer);
            // Text reads as: subgroup, new name, added under, parent name, all joined with single
            // spaces.
            confirmationText = LanguageLookup.GetString("SUBGROUP") + " " + NewName + " " + LanguageLookup.GetString("ADDED_UNDER") + " " + tempName;
            // NewNodeId is set only after AddAssetGroup returns, so an add that throws leaves it
            // and the confirmation text unchanged.
            NewNodeId = newAssetContainer.ContainerId;
            base.OnSaveCommand(obj);
        }

        #endregion

        #region Public Methods

        public AssetContainerAddSubgroupViewModel(string name, string opId) : base(name, opId)
        {
            ButtonContent = LanguageLookup.GetString("CAPS_SAVE");
            AssetContainerOpTypeHeader = LanguageLookup.GetString("ADD_SUBGROUP");
        }
        #endregion Public Methods
    }
}
