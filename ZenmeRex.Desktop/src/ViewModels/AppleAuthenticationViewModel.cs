/*
 * Runs the Apple sign-in flow inside an embedded CefSharp browser and captures the data that Apple
 * posts back. ExecuteAppleSignIn puts the redirect URL into the authorization endpoint, navigates
 * there and registers this object as the browser's resource, request and life-span handler.
 * Navigations whose URL starts with the Apple URL, and any popups, are passed to the process
 * executor and cancelled in the browser. When a request goes to the configured redirect URL, its
 * first post-data element is decoded into Data as UTF-8 and the view model is closed. Callers read
 * Data once the view has closed.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using CefSharp;
using CefSharp.Wpf;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Logger;
using ZenmeRex.Services;
using ZenmeRex.Services.ProcessExecutor.Default;
using ZenmeRex.Services.ProcessExecutor.Interface;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.Desktop.ViewModels
{
    public class AppleAuthenticationViewModel : ZenmeRexCatelViewModelBase, IResourceRequestHandlerFactory, IRequestHandler, ILifeSpanHandler
    {
        #region Fields

        /// <summary>
        /// A format string read from the settings defaults. It is not readonly because
        /// ExecuteAppleSignIn replaces it with the formatted URL.
        /// </summary>
        private string authorizationEndpoint = ZenmeRex.Services.Properties.Settings.Default.Properties["AppleAuthorizationEndpoint"].DefaultValue as string;

        private IAsyncUtilsSingleton _asyncUtilsSingleton;

        private IProcessExecutor _processExecutor;

        private readonly string appleUrl = ZenmeRex.Services.Properties.Settings.Default.Properties["AppleURL"].DefaultValue as string;

        /// <summary>
        /// Requests to exactly this URL are treated as the end of the flow.
        /// </summary>
        private readonly string appleRedirectUrl = ConfigurationManager.AppSettings["AppleRedirectURL"];

        #endregion Fields

        public AppleAuthenticationViewModel() : base(null)
        {
            _asyncUtilsSingleton = AsyncUtilsSingleton.Instance;
            _processExecutor = new ProcessExecutor();
        }

        /// <summary>
        /// Lets the UI-thread dispatcher and the process launcher be supplied from outside instead
        /// of the default singletons.
        /// </summary>
        internal AppleAuthenticationViewModel(IAsyncUtilsSingleton asyncUtilsSingleton, IProcessExecutor processExecutor) : base(null)
        {
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _processExecutor = processExecutor;
        }

        #region Properties

        /// <summary>
        /// Tells CefSharp that this factory provides resource request handlers, so
        /// GetResourceRequestHandler is called.
        /// </summary>
        public bool HasHandlers => true;

        public ChromiumWebBrowser WebBrowser { get; set; }

        public string Data { get; set; }

        #endregion Properties

        private void CloseAuthenticationView() => base.CloseViewModel(true);

        public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            // Check against the supplied URL with redirect URL.
            if (request.Url == appleRedirectUrl)
            {
                // Reads the bytes of the first post-data element as UTF-8 text. This relies on the
                // redirect request carrying a body.
                using (var streamReader = new StreamReader(
                    new MemoryStream(
                        request.PostData.Elements.FirstOrDefault().Bytes
                            ),
                            Encoding.UTF8))
                {
                    Data = streamReader.ReadToEnd();
                }

                // CefSharp calls this from one of its own threads, so closing the view is
                // marshalled to the UI thread.
                _asyncUtilsSingleton.ExecuteOnUIThread(CloseAuthenticationView);
            }
            // Returning null leaves the request to CefSharp's default handling.
            return null;
        }

        /// <summary>
        /// WebBrowser must be set before this is called.
        /// </summary>
        public void ExecuteAppleSignIn()
        {
            // {0} in the endpoint template is replaced with the redirect URL.
            authorizationEndpoint = string.Format(authorizationEndpoint, appleRedirectUrl);
            WebBrowser.Address = authorizationEndpoint;
            // Register the handler for resource requests
            WebBrowser.ResourceRequestHandlerFactory = this;

            WebBrowser.RequestHandler = this;

            // The life span handler intercepts new window requests 
            WebBrowser.LifeSpanHandler = this;
            
            WebBrowser.Focus();
        }

        #region IRequestHandler

        public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request,
            bool userGesture, bool isRedirect)
        {
            var url = request.Url;
            // Matches on prefix. Other navigations return false and go ahead in the embedded
            // browser.
            if (url.StartsWith(appleUrl))
            {
                if (!IsUrlSchemeAllowed(url))
                {
                    ZenmeRexLogger.Logger.LogDebug($"OnBeforeBrowse - Invalid URL for Apple authentication: {url}");
                    // Returning true cancels the navigation, so a rejected URL is neither loaded
                    // nor opened.
                    return true;
                }

                // Passes the URL itself to the process executor. The browser navigation is then
                // cancelled by returning true.
                var processStartInfo = new ProcessStartInfo(url);
                _processExecutor.StartProcess(processStartInfo);
                return true;
            }

            return false;
        }

        public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        { }

        public bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl,
            WindowOpenDisposition targetDisposition, bool userGesture)
        {
            // The rest of the IRequestHandler members either return false or do nothing, which
            // leaves CefSharp's default behaviour in place.
            return false;
        }

        public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy,
            string host, int port,
            string realm, string scheme, IAuthCallback callback)
        {
            return false;
        }

        public bool OnQuotaRequest(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, long newSize,
            IRequestCallback callback)
        {
            return false;
        }

        public bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode,
            string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        { return false; }


        public bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy,
            string host,
            int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        { return false; }

        public void OnPluginCrashed(IWebBrowser chromiumWebBrowser, IBrowser browser, string pluginPath)
        { }

        public void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser)
        { }

        public void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status, int errorCode, string errorMessage)
        { }
        #endregion

        #region IlifeSpanHandler

        public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl,
            string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture,
            IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings,
            ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            //We don't want to create a new window
            newBrowser = null;
            // Popups go through the same URL check as OnBeforeBrowse but without the Apple-prefix
            // condition, so every allowed popup target is passed to the process executor.
            if (!IsUrlSchemeAllowed(targetUrl))
            {
                ZenmeRexLogger.Logger.LogDebug($"OnBeforePopup - Invalid URL for Apple authentication popup: {targetUrl}");
                return true;
            }

            var processStartInfo = new ProcessStartInfo(targetUrl);
            _processExecutor.StartProcess(processStartInfo);
            //Cancel the request to create a new window
            return true;
        }

        public void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser)
        { }

        /// <summary>
        /// Returning false lets the browser close normally.
        /// </summary>
        public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
            //the browser destroy is not being prompted for users
            return false;
        }

        public void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
        { }

        private bool IsUrlSchemeAllowed(string url)
        {
            // Both navigation and popup checks use this single validation routine.
            return SecurityValidationUtils.IsValidAuthenticationUrl(url);
        }

        #endregion IlifeSpanHandler
    }
}
