// Stand-in for Catel's UI visualizer contract (not served by the registry): the service that
// shows a view model's window; the program's UI implements it.
namespace Catel.Services
{
    public partial interface IUIVisualizerService
    {
    }
}
