/*
 * Holds one asset's status for an overview control: it reads the asset's severity record through
 * the data access layer, maps it to a colour and a status item, and writes a new record when the
 * status changes. With no record, the asset shows as Unassigned and the note, modifier and time
 * fields stay unset.
 */
using System.Linq;
using Catel.IoC;
using ZenmeRex.DAL.Factory;
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
  public class AssetInfoOverviewAssetStatusControlViewModel : AssetInfoOverviewAssetStatusControlBaseViewModel
  {
    public AssetInfoOverviewAssetStatusControlViewModel(AssetViewModel assetModel, IAsyncUtilsSingleton asyncUtilsSingleton, IAssetsViewModelCreator assetsViewModelCreator) 
            : 
            base(asyncUtilsSingleton, assetsViewModelCreator)
    {
      this._model = assetModel;

      // The data access layer is resolved from the service locator rather than passed in.
      var assetDataAccessLayer = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<DAL.Interface.Assets.IAssetDataAccessLayer>();
      this.assetSeverity = assetDataAccessLayer.GetAssetSeverityByAssetId(assetModel.AssetId);

      if (this.assetSeverity != null)
      {
        // Note, modifier and local modified time are filled in only when a severity record exists.
        this.InitialiseVariables();
      }

      // With no record, a null severity ID is passed to the colour mapping.
      _severityColor = this._enumMappingService.GetAssetSeverityColorFromId(this.assetSeverity?.SeverityId);
      var currrentStatus = this.FetchAssetStatus();
      // If no status item matches, FirstOrDefault leaves the selection null.
      AssetStatusSelectedItem = _assetStatusItems.FirstOrDefault(x => x.SeverityStatus == currrentStatus);
    }

    protected override void UpdateDbWithNewStatusChange(string description, AssetSeverityColor severityColor)
    {
      // Each change writes a new record with the current user and note, one timestamp for the
      // modified, entry and created dates, and the ID mapped from the selected status.
      var assetSeverity = new AssetSeverity();
      assetSeverity.AssetId = this._model.AssetId;
      assetSeverity.ModifiedBy = this._authProvider.CurrentUser.UserId;
      assetSeverity.Note = description;
      assetSeverity.ModifiedDate = ModifiedDateTime;
      assetSeverity.EntryDate = this.ModifiedDateTime;
      assetSeverity.CreatedDate = this.ModifiedDateTime;
      assetSeverity.SeverityId = this._enumMappingService.GetAssetSeverityIdFromAssetSeverityStatus(AssetStatusSelectedItem.SeverityStatus);

      _assetService.UpdateDbChangesonAssetStatusUpdate(assetSeverity);
    }

    private void InitialiseVariables()
    {
      this._assetStatusDescription = this.assetSeverity.Note;
      this._modifedBy = this._model.AssetModifiedBy;
      this.ModifiedDateTime = this.assetSeverity.ModifiedDate.ToLocalTime();
    }

    private AssetSeverityStatus FetchAssetStatus()
    {
      if (this.assetSeverity == null)
      {
        return AssetSeverityStatus.Unassigned;
      }

      return this._enumMappingService.GetAssetSeverityStatusFromId(this.assetSeverity.SeverityId);
    }

    protected override void OnDispose(bool disposing)
    {
      base.OnDispose(disposing);
    }
  }
}
