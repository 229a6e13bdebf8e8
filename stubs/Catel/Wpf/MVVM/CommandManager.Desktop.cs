// Stand-in for Catel's command manager (not served): application-wide commands by name, each
// with an optional key gesture, that view models register their commands to.
using System.Collections.Generic;
using System.Linq;
using ICommand = System.Windows.Input.ICommand;
using Catel.Windows.Input;

namespace Catel.MVVM
{
    public partial interface ICommandManager
    {
        void CreateCommand(string commandName, InputGesture inputGesture = null, bool throwExceptionWhenCommandIsAlreadyCreated = true);

        bool IsCommandCreated(string commandName);

        void RegisterCommand(string commandName, ICommand command, IViewModel viewModel = null);

        void ExecuteCommand(string commandName);

        InputGesture GetInputGesture(string commandName);
    }

    public partial class CommandManager : ICommandManager
    {
        private readonly Dictionary<string, InputGesture> _gestures = new Dictionary<string, InputGesture>();
        private readonly Dictionary<string, List<ICommand>> _commands = new Dictionary<string, List<ICommand>>();

        public void CreateCommand(string commandName, InputGesture inputGesture = null, bool throwExceptionWhenCommandIsAlreadyCreated = true)
        {
            if (_gestures.ContainsKey(commandName))
            {
                if (throwExceptionWhenCommandIsAlreadyCreated)
                {
                    throw new System.InvalidOperationException($"Command '{commandName}' is already created");
                }
                return;
            }
            _gestures[commandName] = inputGesture;
            _commands[commandName] = new List<ICommand>();
        }

        public bool IsCommandCreated(string commandName)
        {
            return _gestures.ContainsKey(commandName);
        }

        public void RegisterCommand(string commandName, ICommand command, IViewModel viewModel = null)
        {
            if (!_commands.ContainsKey(commandName))
            {
                throw new System.InvalidOperationException($"Command '{commandName}' is not created");
            }
            _commands[commandName].Add(command);
        }

        /// <summary>Runs every command registered under the name that can run now.</summary>
        public void ExecuteCommand(string commandName)
        {
            if (_commands.TryGetValue(commandName, out var commands))
            {
                foreach (var command in commands.Where(c => c.CanExecute(null)).ToList())
                {
                    command.Execute(null);
                }
            }
        }

        public InputGesture GetInputGesture(string commandName)
        {
            return _gestures.TryGetValue(commandName, out var gesture) ? gesture : null;
        }
    }
}
