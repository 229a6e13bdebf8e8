// Stand-in for Catel's commands (not served by the registry): commands that run their action
// and ask their can-execute function, with or without a parameter. No WPF types.
using System;
using System.Windows.Input;

namespace Catel.MVVM
{
    public partial class Command<TExecuteParameter> : ICommand
    {
        private readonly Action<TExecuteParameter> _execute;
        private readonly Func<TExecuteParameter, bool> _canExecute;

        /// <summary>
        /// The tag is dropped in this stub, whereas Catel's command keeps it as its Tag property.
        /// </summary>
        public Command(Action<TExecuteParameter> execute, Func<TExecuteParameter, bool> canExecute = null, object tag = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(TExecuteParameter parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(TExecuteParameter parameter)
        {
            if (CanExecute(parameter))
            {
                _execute?.Invoke(parameter);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter is TExecuteParameter value ? value : default(TExecuteParameter));
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter is TExecuteParameter value ? value : default(TExecuteParameter));
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public partial class Command : Command<object>
    {
        public Command(Action execute, Func<bool> canExecute = null, object tag = null)
            : base(p => execute(), canExecute == null ? (Func<object, bool>)null : p => canExecute(), tag)
        {
        }
    }
}
