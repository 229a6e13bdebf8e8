/*
 * Menu entry view model that reports each visibility change by id. Built without a command, it
 * selects itself through RaiseSelctionChangedIfVisible when activated.
 */
using ZenmeRex.ModelEntities;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class ReportMenuViewModel : DynamicRenderControlViewModel
    {
        public ReportMenuViewModel(string id, string title, ICommand command) : base(id, title, command)
        {
           
        }
        /// <summary>
        /// The base gets no command; Command is then set to OnItemSelected.
        /// </summary>
        public ReportMenuViewModel(string id, string title) : base(id, title, null)
        {
            Command = new RelayCommand(OnItemSelected);
        }

        public override bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                // Raised on every assignment, even when the value does not change.
                RaiseVisibilityChanged(Id, _isVisible);
            }
        }
        private void OnItemSelected(object data)
        {
            RaiseSelctionChangedIfVisible();
        }

    }
}
