/*
 * Creates a new asset group under the container whose id was passed to the constructor. On save,
 * it builds a fresh container entity from NewName and passes it to the asset service. It then sets
 * the confirmation text and NewNodeId before calling the base save. The base save marks the save
 * as done, raises the confirmation event with that text and closes. If any of this throws, the
 * error is logged and the dialog stays open with IsSavePerformed false.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using System;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud
{
    /// <summary>
    /// Add-group variant of the shared add/rename dialog. Only the save action and the header texts
    /// differ from the base.
    /// </summary>
    public class AssetContainerAddGroupViewModel : AssetContainerAddRenameControlBaseViewModel
    {
        #region Private Methods

        /// <summary>
        /// Fills every field of a new container so that the service receives a complete entity. It
        /// marks the entity as new and active, with no assets yet.
        /// </summary>
        private IAssetContainer CreateAssetGroupModelEntity()
        {
            IAssetContainer modelAssetContainer = new AssetContainer();
            // Reads the clock once so that the created, modified and last-modified times are
            // exactly equal.
            DateTime currentDateTime = DateTime.UtcNow;

            modelAssetContainer.AdminDesc = NewName;
            modelAssetContainer.AssetIfModifiedSince = DateTime.MinValue;
            modelAssetContainer.CompositeViewId = string.Empty;
            // A new GUID string becomes the container id. OnSaveCommand later reports it as
            // NewNodeId.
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
            // Stores the status id that the enum mapping service derives from ObjectStatus.Active,
            // next to the enum value itself.
            modelAssetContainer.ObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
            modelAssetContainer.OrganizationId = _orgId;
            // The new group is placed under the container id given to the constructor.
            modelAssetContainer.ParentContainerId = _currentopId;
            modelAssetContainer.TotalAssetCount = 0;
            modelAssetContainer.UpdatedAssetOffset = 0;

            return modelAssetContainer;
        }
        /// <summary>
        /// Order matters: confirmationText has to be set before base.OnSaveCommand, because the
        /// base raises the event with that field. The base is reached only after AddAssetGroup
        /// succeeds.
        /// </summary>
        protected override void OnSaveCommand(object obj)
        {
            try
            {
                IAssetContainer newAssetContainer = CreateAssetGroupModelEntity();
                _assetService.AddAssetGroup(newAssetContainer);
                confirmationText = LanguageLookup.GetString("ASSET_GROUP") + " " + NewName + " " + LanguageLookup.GetString("HAS_BEEN_SUCCESSFULLY_CREATED");
                NewNodeId = newAssetContainer.ContainerId;
                base.OnSaveCommand(obj);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in OnSaveCommand", e);
                // Because the base save is skipped on failure, no confirmation event is raised and
                // the dialog is not closed.
                IsSavePerformed = false;
            }

        }
        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Sets the button label and header for the add-group mode. The name and id are passed to
        /// the base, which stores the id as the parent for the new group.
        /// </summary>
        public AssetContainerAddGroupViewModel(string name, string opId) : base(name, opId)
        {
                ButtonContent = LanguageLookup.GetString("CAPS_SAVE");
                AssetContainerOpTypeHeader = LanguageLookup.GetString("ADD_ASSETGROUP");
        }
        #endregion Public Methods
    }
}
