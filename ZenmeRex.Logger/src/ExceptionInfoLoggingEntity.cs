/*
 * Builds the JSON record for a log event that carries an exception. It adds that exception and its
 * immediate inner exception to the base timestamp, level and message, and JsonLayout uses it only
 * when the event has an exception.
 */
using log4net.Core;
using Newtonsoft.Json;

namespace ZenmeRex.Logger
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ExceptionInfoLoggingEntity : LoggingEntity
    {

        public ExceptionInfoLoggingEntity(LoggingEvent loggingEvent) : base(loggingEvent)
        {
            var ex = loggingEvent.ExceptionObject;

            if (ex != null)
            {
                Exception = new ExceptionMembersLoggingEntity(ex);
                if (ex.InnerException != null)
                {
                    InnerException = new ExceptionMembersLoggingEntity(ex.InnerException);
                }
            }
        }

        [JsonProperty]
        public ExceptionMembersLoggingEntity Exception { get; set; }

        [JsonProperty]
        public ExceptionMembersLoggingEntity InnerException { get; set; }
    }
}
