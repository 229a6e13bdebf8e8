// Stand-in for Catel's input gesture (not served): the key with its modifiers of a named
// application command; no key is listened to here.
using System.Windows.Input;

namespace Catel.Windows.Input
{
    public partial class InputGesture
    {
        public InputGesture(Key key, ModifierKeys modifiers = ModifierKeys.None)
        {
        }
    }
}
