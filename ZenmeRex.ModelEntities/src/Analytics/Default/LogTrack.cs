using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZenmeRex.ModelEntities.Analytics.Default
{
    //This class contains the actual logdata to be stored in the mixpanel. When the event happens for mixpanel logging,
    //An object of this class will be crafted and sent to the cloud

    public class LogTrack
    {
        /// <summary>
        /// Neither member has a default. Event and Properties are serialized as null until they are
        /// set, unless the serializer settings ignore nulls.
        /// </summary>
        public LogTrack()
        {

        }

        /// <summary>
        /// Gets or sets the Event to track the type of event occured.
        /// </summary>
        /// <value>The event.</value>
        [JsonProperty(PropertyName = "event")]
        public string Event { get; set; }

        /// <summary>
        /// Gets or sets the properties which consists of info of the event that has occured.
        /// </summary>
        /// <value>The properties.</value>
        [JsonProperty(PropertyName = "properties")]
        public Dictionary<string, object> Properties { get; set; }
    }
}
