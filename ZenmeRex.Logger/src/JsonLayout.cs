/*
 * Writes each log4net event as JSON: one line for a plain event, and indented, multi-line text
 * when an exception is attached.
 */
using log4net.Core;
using log4net.Layout;
using Newtonsoft.Json;
using System;
using System.IO;

namespace ZenmeRex.Logger
{
    public class JsonLayout : LayoutSkeleton
    {
        public override void ActivateOptions()
        {
            // False means this layout renders exceptions itself, so appenders do not add the
            // exception text again.
            IgnoresException = false;
        }

        public override void Format(TextWriter writer, LoggingEvent loggingEvent)
        {
            IgnoresException = false;
            LoggingEntity logData;
            if (loggingEvent.ExceptionObject == null)
            {
                logData = new LoggingEntity(loggingEvent);
                writer.WriteLine(
                    JsonConvert.SerializeObject(logData)
                );
            }
            else
            {
                logData = new ExceptionInfoLoggingEntity(loggingEvent);
                var json = JsonConvert.SerializeObject(logData, Formatting.Indented);

                // Moves Details' trailing escaped CRLF outside its closing quote, so "Boom\r\n",
                // becomes "Boom", followed by a line break. The next Replace then turns the
                // escaped CRLFs left in stack traces into real line breaks.
                json = json.Replace(@"\r\n"",", "\",\r\n");

                json = json.Replace(@"\r\n", "\r\n");

                writer.WriteLine(json);
            }
        }
    }
}
