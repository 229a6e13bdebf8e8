/*
 * Reuses the add/rename base dialog to rename a test point. The constructor fills NewName with the
 * current name and sets the rename labels, and saving renames the asset by id before the base save
 * logic runs.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class RenameTestPointComponentViewModel : AddRenameTestPointComponentBaseViewModel
    {
        protected override void OnSaveCommand(object obj)
        {
            _assetService.RenameAsset(NewName, _opId);
            base.OnSaveCommand(obj);
        }

        public RenameTestPointComponentViewModel(string opId, string name) : base(opId)
        {
            NewName = name;
            ButtonContent = LanguageLookup.GetString("RENAME");
            Title = LanguageLookup.GetString("RENAME_TEST_POINT");
        }
    }
}
