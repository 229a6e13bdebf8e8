/*
 * IR image view model that stores its command in the base class and in DeleteCommand, so either
 * binding reaches the same command object.
 */
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class IrImageSelectionViewModel : DynamicRenderControlViewModel
    {
        #region Constructor
        public IrImageSelectionViewModel(string id, string title,ICommand command) 
            : base(id, title, command)
        {
            DeleteCommand = command;
        }
        public ICommand DeleteCommand { get; set; }
        #endregion
    }
}
