// Stand-in for the cloud web API (not to be had here): console start of the local server.
// Usage: CloudApiServer.exe [port]   (port 0 or none: a free port). Ends on Ctrl+C or when
// standard input reads "quit".
using System;
using System.Threading;

namespace CloudApiServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            using (var server = ApiServer.Start(port))
            {
                Console.WriteLine("CloudApiServer listening on " + server.BaseUrl);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                new Thread(() =>
                {
                    string line;
                    while ((line = Console.ReadLine()) != null)
                    {
                        if (line.Trim() == "quit")
                        {
                            stop.Set();
                        }
                    }
                }) { IsBackground = true }.Start();
                stop.WaitOne();
            }
            return 0;
        }
    }
}
