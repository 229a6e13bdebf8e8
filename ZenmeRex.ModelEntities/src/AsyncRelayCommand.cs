/*
 * Wraps an asynchronous delegate as a WPF ICommand that reports itself not executable while a run
 * is pending. Execute sets the busy flag and raises CanExecuteChanged before awaiting the
 * delegate. Its finally block clears the flag and raises the event again, so bound controls
 * requery around each run.
 */
namespace ZenmeRex.ModelEntities
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    public class AsyncRelayCommand : ICommand
    {
        private readonly Func<object, Task> _execute;
        private readonly Predicate<object> _canExecute;
        private bool _isExecuting;
        protected virtual void OnCanExecuteChanged()
        {
            InternalCanExecuteChanged?.Invoke(this, new EventArgs());
        }

        public AsyncRelayCommand(Func<object, Task> execute) : this(execute, null) { }

        public AsyncRelayCommand(Func<object, Task> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// The command reports not executable during a run; otherwise, with no predicate, it
        /// always reports executable.
        /// </summary>
        public bool CanExecute(object parameter) =>
            (!_isExecuting && (_canExecute == null || _canExecute(parameter)));

        event EventHandler InternalCanExecuteChanged;
        public event EventHandler CanExecuteChanged
        {
            // Each handler goes on both events: RequerySuggested for WPF's global requeries, and
            // the private event for the raises around Execute.
            add { CommandManager.RequerySuggested += value; InternalCanExecuteChanged += value; }
            remove { CommandManager.RequerySuggested -= value; InternalCanExecuteChanged -= value; }
        }

        public async void Execute(object parameter)
        {
            _isExecuting = true;
            OnCanExecuteChanged();
            try
            {
                await _execute(parameter);
            }
            finally
            {
                // Runs in finally, so the command becomes executable again whether the awaited
                // task completes or faults.
                _isExecuting = false;
                OnCanExecuteChanged();
            }
        }
    }
}
