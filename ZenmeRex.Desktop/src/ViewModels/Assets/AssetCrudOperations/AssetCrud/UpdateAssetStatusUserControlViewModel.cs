/*
 * Backs a dialog that confirms a change of asset status, showing the chosen status as text with
 * its severity color and an editable StatusDescription. Both commands close the view model, and
 * only confirm sets IsSaveperformed, which callers read afterward to decide whether to apply the
 * status.
 */
using Catel.Logging;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using System.Windows.Input;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class UpdateAssetStatusUserControlViewModel : ZenmeRexCatelViewModelBase, IUpdateAssetStatusUserControlViewModel
    {

        private void OnCancelClick(object obj)
        {
            CloseViewModel(true);
        }

        private void OnConfirmClick(object obj)
        {
            CloseViewModel(true);
            // The flag is set after CloseViewModel returns, so anything that reads it during the
            // close still sees false.
            IsSaveperformed = true;
        }

        public UpdateAssetStatusUserControlViewModel(AssetSeverityStatus status, AssetSeverityColor severityColor, AssetViewModel assetModel) : base(null)
        {
            //CommandHandlers
            CancelCommand = new RelayCommand(OnCancelClick);
            ConfirmCommand = new RelayCommand(OnConfirmClick);

            // The status is stored through ToString, so the view shows the enum member name rather
            // than a localized label.
            SelectedAssetStatus = status.ToString();
            SeverityColor = severityColor;
        }

        public bool IsSaveperformed { get; set; }

        public string SelectedAssetStatus { get; set; }

        public AssetSeverityColor SeverityColor { get; set; }

        private string _statusDescription;

        public string StatusDescription {
            get
            {
                return _statusDescription;
            }
            set
            {
                _statusDescription = value;
                RaisePropertyChanged("StatusDescription");
            }
        }

        //Used for property mapping.
        public ICommand CancelCommand { get; }

        public ICommand ConfirmCommand { get; }
    }
}
