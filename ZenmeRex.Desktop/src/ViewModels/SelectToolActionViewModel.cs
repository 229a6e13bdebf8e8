/*
 * Backs a dialog that asks the user to pick an action for one tool, sorting the tool by its model
 * prefix into a diagnostic-scope, acoustic, acoustic 1030, acoustic 1050 or thermal category for
 * the view to bind to. Picking an action stores it in SelectedAction and closes the view model
 * with true, while cancelling closes it with false, so SelectedAction is meaningful only after a
 * true close.
 */
using System.Windows.Input;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services;
using ZenmeRex.Services.Tools;

namespace ZenmeRex.Desktop.ViewModels
{
    public class SelectToolActionViewModel : ZenmeRexCatelViewModelBase
    {
        public SelectToolActionViewModel(ITool tool) : base(null)
        {
            Tool = tool;

            SelectAction = new Command<ActionType>(OnSelectActionExecute);
            CancelCommand = new ZenmeRex.ModelEntities.RelayCommand(_ => OnCancelExecute());
        }

        private async void OnSelectActionExecute(ActionType actionType)
        {
            SelectedAction = actionType;
            await CloseViewModel(true);
        }

        public ITool Tool { get; private set; }

        public ActionType SelectedAction { get; private set; }

        public Command<ActionType> SelectAction { get; }

        public ICommand CancelCommand { get; }

        public bool IsCameraDiagnosticScope
        {
            get
            {
                // The prefix is compared exactly as given, without the upper-casing the acoustic
                // checks apply.
                if (Tool.Model.StartsWith("DS70"))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Thermal is the fallback category: true whenever none of the other four prefix checks
        /// match, so an unknown model counts as thermal.
        /// </summary>
        public bool IsCameraThermal
        {
            get
            {
                if (!IsCameraDiagnosticScope && !IsCameraAcoustic && !IsCameraAcoustic1030 && !IsCameraAcoustic1050)
                    return true;

                return false;
            }
        }

        public bool IsCameraAcoustic
        {
            get
            {
                // Upper-casing lets a model such as "ii905a" match "II905"; none of these prefixes
                // is a prefix of "II1030" or "II1050", so those models fall only into their own
                // categories.
                string model = Tool.Model.ToUpper();
                if (model.StartsWith("II900") || model.StartsWith("II910") || model.StartsWith("II915") ||
                    model.StartsWith("II905") || model.StartsWith("II500"))
                    return true;

                return false;
            }
        }

        public bool IsCameraAcoustic1030
        {
            get
            {
                string model = Tool.Model.ToUpper();
                if (model.StartsWith("II1030"))
                    return true;

                return false;
            }
        }

        public bool IsCameraAcoustic1050
        {
            get
            {
                string model = Tool.Model.ToUpper();
                if (model.StartsWith("II1050"))
                    return true;

                return false;
            }
        }

        public async void OnCancelExecute()
        {
            await CloseViewModel(false);
        }
    }
}
