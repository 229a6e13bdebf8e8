/*
 * Renames an asset group or subgroup. The constructor prefills NewName with the current name and
 * sets the button text, choosing a "Rename Group" or "Rename Subgroup" header from isSubGroup.
 * Saving calls RenameAssetGroup with the new name and the current op id, and builds the
 * confirmation text. It then reports that same id as NewNodeId before letting the base finish.
 */
using ZenmeRex.CommonServices.EnumMapping;
using Catel.IoC;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud
{
    public class AssetContainerRenameViewModel : AssetContainerAddRenameControlBaseViewModel
    {
        protected override void OnSaveCommand(object obj)
        {
            // The confirmation text uses the name held before the rename. For example, renaming
            // "Pumps" to "Pumps A" reads "Pumps", then the HAS_BEEN_RENAMED_TO text, then "Pumps
            // A".
            var currentNodeName = _currentNodeName;
            _assetService.RenameAssetGroup(NewName, _currentopId);
            confirmationText = $"{currentNodeName} {LanguageLookup.GetString("HAS_BEEN_RENAMED_TO")} {NewName}";
            // A rename keeps the node's id, so the new node id is the id that was renamed.
            NewNodeId = _currentopId;
            base.OnSaveCommand(obj);
        }

        public AssetContainerRenameViewModel(string name, string opId,bool isSubGroup)
            : base(name, opId)
        {
            NewName = name;
            ButtonContent = LanguageLookup.GetString("RENAME");
            // When isSubGroup is false, the Group header is set and the method returns before the
            // Subgroup header line.
            if (!isSubGroup)
            {
                AssetContainerOpTypeHeader = LanguageLookup.GetString("RENAME") + " " + LanguageLookup.GetString("GROUP");
                return;
            }
            AssetContainerOpTypeHeader = LanguageLookup.GetString("RENAME") + " " + LanguageLookup.GetString("SUBGROUP");
        }
    }
}
