// Stand-in for Catel's input gesture (not served): a key with its modifiers that triggers a
// named application command.
using System.Windows.Input;

namespace Catel.Windows.Input
{
    public partial class InputGesture
    {
        public InputGesture(Key key, ModifierKeys modifiers = ModifierKeys.None)
        {
            Key = key;
            Modifiers = modifiers;
        }

        public Key Key { get; }

        public ModifierKeys Modifiers { get; }
    }
}
