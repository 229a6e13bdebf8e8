/*
 * Divider view model that hands its command to the base constructor and also to DeleteCommand, so
 * bindings reach the same instance either way.
 */
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class DividerSelectionViewModel : DynamicRenderControlViewModel
    {
        #region Constructors
        public DividerSelectionViewModel(string id,string title, ICommand command) 
            : base(id, title,command)
        {
            DeleteCommand = command;
        }
        public ICommand DeleteCommand { get; set; }
        #endregion
    }
}
