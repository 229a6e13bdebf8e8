/*
 * Pairs a localized display label with its AssetType value, so a combo box can show the text while
 * the code reads AssetTypeValue from the selected item.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;


namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class AssetTypeComboboxViewModel : ZenmeRexViewModelBase
    {
        public AssetTypeComboboxViewModel(string assetType, AssetType assettypeValue)
        {
            AssetType = assetType;
            AssetTypeValue = assettypeValue;
        }
        public string AssetType { get; set; }
        public AssetType AssetTypeValue { get; set; }
    }
}
