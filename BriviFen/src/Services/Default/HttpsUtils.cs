using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BriviFen.Services.Default
{
    /// <summary>
    /// HTTPS clients for the devices, which present their own self-signed certificates.
    /// </summary>
    internal static class HttpsUtils
    {
        /// <summary>
        /// Accepts a server certificate that passes the normal checks or equals the one in the
        /// certificate file; without the file only the normal checks apply.
        /// </summary>
        internal static HttpClient CreateSSLClient(string certificateFilePath)
        {
            X509Certificate2 known = File.Exists(certificateFilePath) ? new X509Certificate2(certificateFilePath) : null;
            var handler = new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (request, cert, chain, errors) =>
                    errors == SslPolicyErrors.None || (known != null && cert != null && cert.Thumbprint == known.Thumbprint)
            };
            return new HttpClient(handler);
        }

        /// <summary>
        /// The default certificate checks, without the certificate file.
        /// </summary>
        internal static HttpClient CreateGeminiClientWithDefaultCert()
        {
            return new HttpClient(new HttpClientHandler());
        }
    }
}
