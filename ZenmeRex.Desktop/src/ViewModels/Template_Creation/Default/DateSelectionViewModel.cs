/*
 * Date field view model; it adds nothing and passes id, title, current text and command to
 * TextSelectionViewModel.
 */
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class DateSelectionViewModel:TextSelectionViewModel
    {
        #region Constructor
        public DateSelectionViewModel(string id, string title,string curText,ICommand command) : base(id, title,curText, command)
        {

        }
        #endregion
    }
}
