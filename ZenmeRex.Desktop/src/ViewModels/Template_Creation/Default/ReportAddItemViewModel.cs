/*
 * Replaces whatever command the base class receives with its own RelayCommand. Executing it raises
 * selection change through RaiseSelctionChangedIfVisible, and whether it can run follows the
 * Disable and Enable calls.
 */
using ZenmeRex.ModelEntities;
using GalaSoft.MvvmLight;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class ReportAddItemViewModel : DynamicRenderControlViewModel
    {
        private bool _canExecute = true;
        public ReportAddItemViewModel(string id, string title, ICommand command) : base(id, title, command)
        {
            Command = new RelayCommand(OnItemSelected, CanExecute);
        }

        private void OnItemSelected(object data)
        {
            RaiseSelctionChangedIfVisible();
        }

        public ReportAddItemViewModel(string id, string title) : this(id, title, null)
        {
        }

        public override void Disable()
        {
            _canExecute = false;
        }

        public override void Enable()
        {
            _canExecute = true;
        }

        private bool CanExecute(object data)
        {
            return _canExecute;
        }
    }
}
