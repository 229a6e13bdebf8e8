// Stand-in for the cloud web API (not to be had here): the HTTP listener on 127.0.0.1 that
// hands each request to CloudApi and writes its reply.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CloudApiServer
{
    public sealed class ApiServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;

        private ApiServer(int port)
        {
            Port = port;
            Api = new CloudApi();
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _thread = new Thread(Loop) { IsBackground = true, Name = "CloudApiServer" };
            _thread.Start();
        }

        public int Port { get; }

        public CloudApi Api { get; }

        /// <summary>The address to put into ZenmeRexBaseUrl and ZenmeRexMeasurementServiceBaseUrl.</summary>
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        public static ApiServer Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            return new ApiServer(port);
        }

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    request.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                var reply = Api.Handle(request.HttpMethod, request.Url.AbsolutePath, request.QueryString,
                    request.Headers["Authenticate"] ?? request.Headers["Authorization"], body);
                response.StatusCode = reply.Code;
                response.ContentType = reply.ContentType;
                foreach (var header in reply.Headers)
                {
                    response.AddHeader(header.Key, header.Value);
                }
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("CloudApiServer: " + ex);
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
