// Stand-in for the FlashAir Wi-Fi SD card (not to be had here): an HTTP listener on 127.0.0.1
// answering the card's command.cgi requests (op=100 file list, op=101 file count, op=104 SSID,
// op=117 status) from a local folder, and serving the folder's files by their card path.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FlashAirCard
{
    public sealed class CardServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        private CardServer(string folder, int port, string ssid)
        {
            Folder = Path.GetFullPath(folder);
            Ssid = ssid;
            BaseUrl = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "FlashAirCard" }.Start();
        }

        /// <summary>The card's storage.</summary>
        public string Folder { get; }

        public string Ssid { get; set; }

        /// <summary>The value for the FlashAirAddress setting.</summary>
        public string BaseUrl { get; }

        /// <summary>
        /// The card itself answers on its own address at the HTTP port; here port 0 means a free
        /// loopback port, found by binding a TcpListener to port 0, reading the port it got and
        /// releasing it before HttpListener takes it.
        /// </summary>
        public static CardServer Start(string folder, int port = 0, string ssid = "flashair_cam")
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            return new CardServer(folder, port, ssid);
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
            var response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                byte[] body = path == "/command.cgi" ? Command(context.Request.QueryString["op"], context.Request.QueryString["DIR"]) : ReadFile(path);
                response.StatusCode = body == null ? 404 : 200;
                body = body ?? new byte[0];
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception)
            {
                response.StatusCode = 500;
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }

        private byte[] Command(string op, string dir)
        {
            switch (op)
            {
                case "100":
                    string folder = Local(dir);
                    if (!Directory.Exists(folder))
                    {
                        return null;
                    }
                    var list = new StringBuilder("WLANSD_FILELIST\r\n");
                    string parent = "/" + (dir ?? "").Trim('/');
                    foreach (var entry in new DirectoryInfo(folder).GetFileSystemInfos().OrderBy(e => e.Name))
                    {
                        bool isDirectory = entry is DirectoryInfo;
                        long size = isDirectory ? 0 : ((FileInfo)entry).Length;
                        list.Append(parent == "/" ? "" : parent).Append(',').Append(entry.Name).Append(',').Append(size)
                            .Append(',').Append(isDirectory ? 16 : 32).Append(',').Append(FatDate(entry.LastWriteTime))
                            .Append(',').Append(FatTime(entry.LastWriteTime)).Append("\r\n");
                    }
                    return Encoding.ASCII.GetBytes(list.ToString());
                case "101":
                    string counted = Local(dir);
                    return Directory.Exists(counted) ? Encoding.ASCII.GetBytes(Directory.GetFiles(counted).Length.ToString()) : null;
                case "104":
                    return Encoding.ASCII.GetBytes(Ssid);
                case "117":
                    return Directory.Exists(Folder) ? Encoding.ASCII.GetBytes("1") : null;
                default:
                    return null;
            }
        }

        private byte[] ReadFile(string path)
        {
            string file = Local(path);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        private string Local(string cardPath)
        {
            string relative = (cardPath ?? "").Trim('/').Replace('/', Path.DirectorySeparatorChar);
            string local = Path.GetFullPath(Path.Combine(Folder, relative));
            return local.StartsWith(Folder) ? local : Folder;
        }

        /// <summary>FAT date: 7 bits of years since 1980, 4 bits of month, 5 bits of day.</summary>
        private static int FatDate(DateTime date) => ((date.Year - 1980) << 9) | (date.Month << 5) | date.Day;

        /// <summary>FAT time as the plug-in reads it: 5 bits of hour, 6 of minute, 5 of seconds.</summary>
        private static int FatTime(DateTime time) => (time.Hour << 11) | (time.Minute << 5) | (time.Second / 2);

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
