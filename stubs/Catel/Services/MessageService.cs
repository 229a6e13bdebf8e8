// Stand-in for Catel's message service contract (not served by the registry): the buttons,
// images and results of a message box, and the service that shows one. The program's own
// message service (a window) implements it.
using System.Threading.Tasks;

namespace Catel.Services
{
    public enum MessageButton
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }

    public enum MessageImage
    {
        None,
        Information,
        Question,
        Error,
        Warning,
        Exclamation,
        Stop
    }

    public enum MessageResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    public partial interface IMessageService
    {
        Task<MessageResult> Show(string message, string caption = "", MessageButton button = MessageButton.OK, MessageImage icon = MessageImage.None);
    }
}
