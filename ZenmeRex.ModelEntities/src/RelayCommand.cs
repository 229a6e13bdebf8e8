using System;
using System.Windows.Input;

namespace ZenmeRex.ModelEntities
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class RelayCommand : ICommand
    {
        /// <summary>
        /// Execution and predicate delegates are fixed at construction; only execute must be
        /// non-null.
        /// </summary>
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;

        /// <summary>
        /// Creates a new command that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {

        }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        #region ICommand Members

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // A null predicate means the command is always executable.
            return _canExecute == null ? true : _canExecute(parameter);
        }

        event EventHandler _internalCanExecuteChanged;
        public event EventHandler CanExecuteChanged
        {
            // Subscribers receive both WPF's global requery notifications and explicit
            // RaiseCanExecuteChanged calls.
            add { CommandManager.RequerySuggested += value; _internalCanExecuteChanged += value; }
            remove { CommandManager.RequerySuggested -= value; _internalCanExecuteChanged -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// Raises the change event only when a predicate exists, because without one the answer
        /// never changes.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            if (_canExecute == null)
                return;

            OnCanExecuteChanged();
        }

        protected virtual void OnCanExecuteChanged()
        {
            // Copying the delegate first means a handler removed on another thread after the null
            // check cannot cause a null invocation.
            var eventHandler = _internalCanExecuteChanged;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
