/*
 * Base JSON record holding an event's timestamp, level and rendered message. Opt-in serialization
 * writes only the properties marked JsonProperty.
 */
using log4net.Core;
using Newtonsoft.Json;

namespace ZenmeRex.Logger
{
    [JsonObject(MemberSerialization.OptIn)]
    public class LoggingEntity
    {
        public LoggingEntity(LoggingEvent loggingEvent)
        {
            TimeStamp = loggingEvent.TimeStamp.ToString("yyyy/MM/dd HH:mm:ss:fff");
            Level = loggingEvent.Level.DisplayName;
            Message = loggingEvent.RenderedMessage;
        }

        /// <summary>
        /// Order -2 sorts these ahead of derived-class properties, which default to -1, so they
        /// lead each record.
        /// </summary>
        [JsonProperty(Order = -2)]
        public string TimeStamp { get; set; }

        [JsonProperty(Order = -2)]
        public string Level { get; set; }

        [JsonProperty(Order = -2)]
        public string Message { get; set; }
    }
}
