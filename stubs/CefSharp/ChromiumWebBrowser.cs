// Stand-in for CefSharp.Wpf's browser control (not served): a plain WPF control that keeps the
// address it is sent to and the handlers it is given; no page is loaded or drawn.
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public partial class ChromiumWebBrowser : Control, IWebBrowser
    {
        public string Address { get; set; }

        public IResourceRequestHandlerFactory ResourceRequestHandlerFactory { get; set; }

        public IRequestHandler RequestHandler { get; set; }

        public ILifeSpanHandler LifeSpanHandler { get; set; }
    }
}
