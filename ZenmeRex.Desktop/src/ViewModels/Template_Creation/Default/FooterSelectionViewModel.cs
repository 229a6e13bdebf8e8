/*
 * Extends the dynamic render control with a public, settable DeleteCommand given alongside the
 * main command, which goes to the base class.
 */
using System.Windows.Input;
using TemplateCreationLibrary;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class FooterSelectionViewModel:DynamicRenderControlViewModel
    {
        public FooterSelectionViewModel(string id, string title, ICommand command, ICommand deleteCommand): base(id, title, command)
        {
            DeleteCommand = deleteCommand;
        }

        public ICommand DeleteCommand { get; set; }
    }
}
