using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.ProcessExecutor.Interface;
using ZenmeRex.Utils;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// View model for the Google Authentication.
    /// </summary>
    public class GoogleAuthenticationViewModel : ZenmeRexCatelViewModelBase
    {
        #region feilds
        
        /// <summary>
        /// Process executor for starting external processes.
        /// </summary>
        private IProcessExecutor _processExecutor;
        
        /// <summary>
        /// Lock object for thread-safe access to shared state storage.
        /// </summary>
        private static readonly object _stateLock = new object();
        
        /// <summary>
        /// Dictionary to store pending OAuth states with their creation timestamps.
        /// </summary>
        private static readonly Dictionary<string, DateTime> _pendingStates = new Dictionary<string, DateTime>();
        
        /// <summary>
        /// Expiration time for OAuth states to prevent replay attacks.
        /// </summary>
        private static readonly TimeSpan STATE_EXPIRATION = TimeSpan.FromMinutes(10);
        #endregion

        #region Methods

        /// <summary>
        /// Google authentication function
        /// </summary>
        private async void OpenBrowserGoogle()
        {
            ClientID = ZenmeRex.Services.Properties.Settings.Default.Properties["googleClientId"].DefaultValue as string;
            ClientSecret = ZenmeRex.Services.Properties.Settings.Default.Properties["clientSecret"].DefaultValue as string;

            // Generate and store state parameter to prevent CSRF attacks
            string state = RandomDataBase64url(32);
            // The verifier stays on the view model so the later token exchange can send it; only
            // its SHA-256 hash goes into the browser request.
            CodeVerifier = RandomDataBase64url(32);
            string code_challenge = Base64urlencodeNoPadding(Sha256(CodeVerifier));

            // The pending states are static and shared by every instance, so all access goes
            // through one lock.
            lock (_stateLock)
            {
                // Cleanup expired states first, then add new one
                CleanupExpiredStates();
                // Expired entries are removed before the new state is added, so the dictionary
                // only grows by states less than ten minutes old.
                _pendingStates[state] = DateTime.UtcNow;
            }

            // The port is found by binding and releasing a socket, so another process could take
            // it before the listener starts.
            RedirectURL = $"http://{IPAddress.Loopback}:{GetRandomUnusedPort()}/";

            var http = new System.Net.HttpListener();
            http.Prefixes.Add(RedirectURL);
            http.Start();

            string authorizationRequest = $"{authorizationEndpoint}?response_type=code&scope=email%20profile&redirect_uri={Uri.EscapeDataString(RedirectURL)}&client_id={ClientID}&state={state}&code_challenge={code_challenge}&code_challenge_method={code_challenge_method}";

            // Validate authorization URL scheme for security
            if (!IsUrlSchemeAllowedForAuth(authorizationRequest))
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogDebug($"OpenBrowserGoogle - Invalid URL scheme for authentication: {authorizationRequest}");
                await CloseViewModel(false);
                return;
            }

            var psi = new ProcessStartInfo();
            psi.FileName = authorizationRequest;
            _processExecutor.StartProcess(psi);
            
            // waits for the result and sends a "success" response
            var context = await http.GetContextAsync();
            var response = context.Response;

            // Validate state parameter to prevent CSRF attacks
            var returnedState = context.Request.QueryString.Get("state");
            bool stateValid = false;
            
            lock (_stateLock)
            {
                // A state is removed on first use, so the same value is accepted only once.
                if (!string.IsNullOrEmpty(returnedState) && _pendingStates.ContainsKey(returnedState))
                {
                    _pendingStates.Remove(returnedState);
                    stateValid = true;
                }
            }

            if (!stateValid)
            {
                // Invalid or missing state parameter - possible CSRF attack
                string errorString = $"<html><body>Authentication failed: Invalid state parameter. Please close this window and try again.</body></html>";
                var errorBuffer = Encoding.UTF8.GetBytes(errorString);
                response.ContentLength64 = errorBuffer.Length;
                var errorOutput = response.OutputStream;
                await errorOutput.WriteAsync(errorBuffer, 0, errorBuffer.Length);
                errorOutput.Close();
                http.Stop();
                await CloseViewModel(false);
                return;
            }

            // The success page refreshes after 10 seconds, moving the browser tab away from the
            // loopback address.
            string responseString = $"<html><head><meta http-equiv='refresh' content='10;url=https://google.com'></head><body>Please return to the app.</body></html>";
            var buffer = Encoding.UTF8.GetBytes(responseString);
            response.ContentLength64 = buffer.Length;
            var responseOutput = response.OutputStream;
            // The write is not awaited; the listener stops after the page has been written, while
            // the code is read straight away.
            responseOutput.WriteAsync(buffer, 0, buffer.Length).ContinueWith((task) =>
            {
                responseOutput.Close();
                http.Stop();
            });

            // May be null if the browser returns an error instead of a code; the view model still
            // closes with true.
            AuthenticationCode = context.Request.QueryString.Get("code");
            await CloseViewModel(true);
        }

        /// <summary>
        /// Removes expired states from storage to prevent memory leaks.
        /// </summary>
        private static void CleanupExpiredStates()
        {
            // A state older than STATE_EXPIRATION (10 minutes) counts as expired, measured in UTC
            // against the time it was stored.
            var expiredStates = _pendingStates.Where(kvp => DateTime.UtcNow - kvp.Value > STATE_EXPIRATION).Select(kvp => kvp.Key).ToList();
            foreach (var expiredState in expiredStates)
            {
                _pendingStates.Remove(expiredState);
            }
        }

        /// <summary>
        /// Validates that the provided URL uses an allowed scheme for authentication
        /// </summary>
        /// <param name="url">URL to validate</param>
        /// <returns>True if URL scheme is allowed, false otherwise</returns>
        private bool IsUrlSchemeAllowedForAuth(string url)
        {
            var allowedHosts = new[]
            {
                "accounts.google.com",
                "www.google.com"
            };
            
            return SecurityValidationUtils.IsValidAuthenticationUrl(url, allowedHosts);
        }
       
        /// <summary>
        /// Generate a random Base64 encoded url.
        /// </summary>
        /// <param name="length">specified length.</param>
        /// <returns>The Base64 encoded url without padding.</returns>
        private string RandomDataBase64url(uint length)
        {
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            byte[] bytes = new byte[length];
            rng.GetBytes(bytes);
            return Base64urlencodeNoPadding(bytes);
        }

        /// <summary>
        ///  Encode the string as Base64.
        /// </summary>
        /// <param name="buffer">input byte array.</param>
        /// <returns>The Base64 encoded value without padding.</returns>
        private string Base64urlencodeNoPadding(byte[] buffer)
        {
            // Turns standard Base64 into its URL-safe form, e.g. "a+b/c=" becomes "a-b_c".
            string base64 = Convert.ToBase64String(buffer);
            // Converts base64 to base64url.
            base64 = base64.Replace("+", "-");
            base64 = base64.Replace("/", "_");
            // Strips padding.
            base64 = base64.Replace("=", "");
            return base64;
        }

        /// <summary>
        /// Computes the sha256 hash of specified input.
        /// </summary>
        /// <param name="inputStirng">input string.</param>
        /// <returns>The computed hash in bytes.</returns>
        private byte[] Sha256(string inputStirng)
        {
            // ASCII is enough here, as the input is the base64url verifier, which contains only
            // ASCII characters.
            byte[] bytes = Encoding.ASCII.GetBytes(inputStirng);
            SHA256Managed sha256 = new SHA256Managed();
            return sha256.ComputeHash(bytes);
        }

        /// <summary>
        /// returns a temporary port at random.
        /// </summary>
        /// <returns>random port.</returns>
        private int GetRandomUnusedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 asks the operating system for a free port, which is read back once the socket
            // is bound.
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Closes the view model when cancel command is executed.
        /// </summary>
        private async void OnCancelExecute()
        {
            await CloseViewModel(true);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the GoogleAuthenticationViewModel class.
        /// </summary>
        public GoogleAuthenticationViewModel():base(null)
        {
            _processExecutor = new ZenmeRex.Services.ProcessExecutor.Default.ProcessExecutor();
            CancelCommand = new RelayCommand((object param) => OnCancelExecute());
            // The sign-in flow starts from the constructor, and the async void method returns at
            // its first await.
            OpenBrowserGoogle();
        }

        #endregion


        #region [ Refresh Token ]

        /// <summary>
        /// Gets authentication endpoint from application configuration.
        /// </summary>
        private readonly string authorizationEndpoint = ConfigurationManager.AppSettings["authorizationEndpoint"];
        
        /// <summary>
        /// Gets code challenge method from application configuration.
        /// </summary>
        private readonly string code_challenge_method = ConfigurationManager.AppSettings["code_challenge_method"];

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand { get; set; }
        
        /// <summary>
        /// Gets or sets the authentication code received from OAuth flow.
        /// </summary>
        public string AuthenticationCode { get; set; }
        
        /// <summary>
        /// Gets or sets the PKCE code verifier.
        /// </summary>
        public string CodeVerifier { get; set; }
        
        /// <summary>
        /// Gets or sets the redirect URL for OAuth callback.
        /// </summary>
        public string RedirectURL { get; set; }
        
        /// <summary>
        /// Gets or sets the Google client ID.
        /// </summary>
        public string ClientID { get; set; }
        
        /// <summary>
        /// Gets or sets the client secret.
        /// </summary>
        public string ClientSecret { get; set; }
        #endregion

        /// <summary>
        /// Handles the view model closing event and cleans up resources.
        /// </summary>
        /// <param name="result">The dialog result from the view model.</param>
        protected override void OnClosed(bool? result)
        {
            base.OnClosed(result);
        }
    }
}
