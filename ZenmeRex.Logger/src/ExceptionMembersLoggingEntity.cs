/*
 * Flattens an exception into four strings that opt-in JSON serialization writes out. Details ends
 * in a CRLF, which JsonLayout later turns into a real line break.
 */
using Newtonsoft.Json;
using System;

namespace ZenmeRex.Logger
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ExceptionMembersLoggingEntity
    {

        public ExceptionMembersLoggingEntity(Exception exception)
        {
            // ToString already includes the inner exceptions and the stack trace. The trailing
            // CRLF is the pattern JsonLayout's first Replace looks for.
            Details = exception?.ToString() + "\r\n";
            StackTrace = string.IsNullOrEmpty(exception.StackTrace) ? string.Empty : exception.StackTrace;
            if (exception.TargetSite != null)
            {
                TargetSite = exception.TargetSite.ToString();
            }
            if (exception.Source != null)
            {
                Source = exception.Source;
            }
        }

        [JsonProperty]
        public string Details { get; set; }

        [JsonProperty]
        public string StackTrace { get; set; }


        [JsonProperty]
        public string TargetSite { get; set; }

        [JsonProperty]
        public string Source { get; set; }
    }
}
