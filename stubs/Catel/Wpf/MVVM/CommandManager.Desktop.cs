// Stand-in for Catel's command manager (not served): application-wide commands by name, each
// with an optional key gesture, that view models register their commands to.
using System.Collections.Generic;
using ICommand = System.Windows.Input.ICommand;
using Catel.Windows.Input;

namespace Catel.MVVM
{
    public partial interface ICommandManager
    {
        void CreateCommand(string commandName, InputGesture inputGesture = null, bool throwExceptionWhenCommandIsAlreadyCreated = true);

        void RegisterCommand(string commandName, ICommand command, IViewModel viewModel = null);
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

        /// <summary>
        /// The view model is ignored in this stub, whereas Catel's command manager uses it to
        /// unregister the command when that view model closes.
        /// </summary>
        public void RegisterCommand(string commandName, ICommand command, IViewModel viewModel = null)
        {
            if (!_commands.ContainsKey(commandName))
            {
                throw new System.InvalidOperationException($"Command '{commandName}' is not created");
            }
            _commands[commandName].Add(command);
        }
    }
}
