/*
 * Text field editor that stores the current text and reports each change to listeners through
 * OnDataUpdated. The command it receives is exposed as DeleteCommand rather than passed to the
 * base.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class TextSelectionViewModel : DynamicRenderControlViewModel
    {
        public TextSelectionViewModel(string id, string title,string curText, ICommand command) : base(id, title, null)
        {
            CurText = curText;
            DeleteCommand = command;
        }

        string _curText;
        public string CurText
        {
            get
            {
                return _curText;
            }

            // The assignment in the constructor also raises OnDataUpdated, but no handler can be
            // attached yet, so only later edits reach listeners.
            set
            {
                _curText = value;
                RaisePropertyChanged(nameof(CurText));
                OnDataUpdated?.Invoke(this, _curText);
            }
        }

        public override event EventHandler<object> OnDataUpdated;

        public ICommand DeleteCommand { get; set; }
    }
}
