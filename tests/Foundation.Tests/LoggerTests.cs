using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using ZenmeRex.Logger;

namespace Foundation.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void Entries_are_written_as_json_to_the_configured_appender()
        {
            // ZenmeRexLogger reads log4net.config from the working directory; the build copies it beside the tests.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // A fresh marker picks out this run's entries from a log file that may already hold
            // earlier ones.
            var marker = Guid.NewGuid().ToString("N");

            ZenmeRexLogger.Logger.LogWarning("plain " + marker);
            ZenmeRexLogger.Logger.LogException("failed " + marker, new InvalidOperationException("inner " + marker));

            var text = ReadShared(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "Log.json"));
            // A plain entry sits on one line, so that line parses as JSON by itself.
            var plain = JObject.Parse(Array.Find(text.Split('\n'), l => l.Contains("plain " + marker)));
            Assert.Equal("WARN", (string)plain["Level"]);
            Assert.Matches(@"^\d{4}/\d{2}/\d{2} \d{2}:\d{2}:\d{2}:\d{3}$", (string)plain["TimeStamp"]);
            // Exception entries are indented and carry the exception's details on their own lines.
            Assert.Contains("\"Level\": \"ERROR\"", text);
            // The exception text ends its own value line, which ends in CRLF.
            Assert.Contains("System.InvalidOperationException: inner " + marker + "\",\r\n", text);
        }

        private static string ReadShared(string path)
        {
            // FileShare.ReadWrite lets the file be read while the logger still holds it open for
            // writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
