using System.Collections.Generic;
using Newtonsoft.Json;


namespace ZenmeRex.ModelEntities.Analytics.Default
{
    /// <summary>
    /// Serialized by Newtonsoft.Json under the camelCase names set in the JsonProperty attributes.
    /// Properties goes out as "traits". Type already holds "identify", so callers set only the ids
    /// and traits.
    /// </summary>
    public class IdentityLog
    {

        /// <summary>
        /// Leaves Properties null. Unless the serializer settings ignore nulls, "traits" is written
        /// as null.
        /// </summary>
        public IdentityLog()
        {

        }

        /// <summary>
        /// Gets or sets the anonymousId to track the unknow users through mixpanel.
        /// </summary>
        /// <value>The anonymous identifier.</value>
        [JsonProperty(PropertyName = "anonymousId")]
        public string AnonymousId { get; set; }

        /// <summary>
        /// Gets or sets the traits such as FirstName and LastName.
        /// </summary>
        /// <value>The properties.</value>
        [JsonProperty(PropertyName = "traits")]
        public Dictionary<string, object> Properties { get; set; }

        /// <summary>
        ///Gets or sets the type which is to identify the mixpanel log
        /// </summary>
        /// <value>The type.</value>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; } = "identify";

        /// <summary>
        /// Gets or sets the userId to identify mixpanel log user.
        /// </summary>
        /// <value>The user identifier.</value>
        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }
    }
}
