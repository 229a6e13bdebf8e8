// Stand-in for DevExpress.Mvvm (DevExpress not served): a dialog button's description and a
// command that runs a delegate.
using System;
using System.Windows.Input;

namespace DevExpress.Mvvm
{
    public partial class UICommand
    {
        public object Id { get; set; }

        public object Caption { get; set; }

        public ICommand Command { get; set; }

        public bool IsDefault { get; set; }

        public bool IsCancel { get; set; }

        public bool AllowCloseWindow { get; set; } = true;
    }

    public partial class DelegateCommand : ICommand
    {
        private readonly Action _execute;

        public DelegateCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
