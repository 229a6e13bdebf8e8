using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BriviFen.Locator;

namespace BriviFen.Tests
{
    /// <summary>A camera on 127.0.0.1: answers each "METHOD /path?query" with the body set for it.</summary>
    sealed class FakeDevice : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly Dictionary<string, byte[]> Answers = new Dictionary<string, byte[]>();
        public readonly List<string> Requests = new List<string>();
        public string Address { get; }

        /// <summary>
        /// Port 0 lets the system choose a free port; the probe below only learns that number and
        /// then releases it, so HttpListener can bind it.
        /// </summary>
        public FakeDevice(int port = 0)
        {
            // The tests resolve everything through the static locator, so a default one is set up
            // unless an earlier test already did.
            if (AppServiceLocator.ServiceLocator == null) AppServiceLocator.ServiceLocator = new DefaultServiceLocator();
            var probe = new TcpListener(IPAddress.Loopback, port);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port;
            // HttpListener prefixes must end with "/"; this one makes every path on the port reach
            // Serve.
            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public FakeDevice On(string request, string body) => On(request, Encoding.UTF8.GetBytes(body));
        public FakeDevice On(string request, byte[] body) { Answers[request] = body; return this; }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose closes the listener, and returning here ends the
                // background thread.
                try { ctx = _listener.GetContext(); } catch { return; }
                // Keys are matched unescaped and include the query, so "GET /list?DIR=/DCIM"
                // matches as written in a test.
                var key = ctx.Request.HttpMethod + " " + Uri.UnescapeDataString(ctx.Request.Url.PathAndQuery);
                // Tests may read Requests from another thread, so adds are locked. Answers is read
                // unlocked, so set all answers before the first request.
                lock (Requests) Requests.Add(key);
                byte[] body;
                // A request with no answer set gets a 404 with an empty body, not an exception.
                if (!Answers.TryGetValue(key, out body)) { ctx.Response.StatusCode = 404; body = new byte[0]; }
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose() { _listener.Close(); }
    }
}
