// Stand-in for CefSharp (not served): the browser, frame and request contracts and the request,
// resource-request and life-span handler contracts, with the members the desktop implements or reads.
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace CefSharp
{
    /// <summary>
    /// Only two of CefSharp's error codes are declared, with CEF's values 0 and -2. Any other code
    /// has no name in this stub.
    /// </summary>
    public enum CefErrorCode
    {
        None = 0,
        Failed = -2
    }

    public enum CefTerminationStatus
    {
        AbnormalTermination,
        ProcessWasKilled,
        ProcessCrashed
    }

    /// <summary>
    /// CefSharp's enum also has SingletonTab between CurrentTab and NewForegroundTab, and more
    /// members after NewWindow. So from NewForegroundTab on, the numbers here are one lower than
    /// CefSharp's.
    /// </summary>
    public enum WindowOpenDisposition
    {
        Unknown,
        CurrentTab,
        NewForegroundTab,
        NewBackgroundTab,
        NewPopup,
        NewWindow
    }

    public partial interface IWebBrowser
    {
        string Address { get; set; }
    }

    public partial interface IBrowser
    {
    }

    public partial interface IFrame
    {
    }

    public partial interface IPostDataElement
    {
        byte[] Bytes { get; }
    }

    public partial interface IPostData
    {
        IList<IPostDataElement> Elements { get; }
    }

    public partial interface IRequest
    {
        string Url { get; }

        IPostData PostData { get; }
    }

    public partial interface IAuthCallback
    {
    }

    public partial interface IRequestCallback
    {
    }

    public partial interface ISslInfo
    {
    }

    public partial interface ISelectClientCertificateCallback
    {
    }

    public partial interface IPopupFeatures
    {
    }

    public partial interface IWindowInfo
    {
    }

    public partial interface IBrowserSettings
    {
    }

    public partial interface IResourceRequestHandler
    {
    }

    public partial interface IResourceRequestHandlerFactory
    {
        bool HasHandlers { get; }

        IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling);
    }

    public partial interface IRequestHandler
    {
        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect);

        void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser);

        bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture);

        IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling);

        bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback);

        bool OnQuotaRequest(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, long newSize, IRequestCallback callback);

        bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback);

        bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback);

        void OnPluginCrashed(IWebBrowser chromiumWebBrowser, IBrowser browser, string pluginPath);

        void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser);

        void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status, int errorCode, string errorMessage);
    }

    public partial interface ILifeSpanHandler
    {
        bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);

        void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser);

        bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser);

        void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser);
    }
}
