using Newtonsoft.Json;

namespace BriviFen.Models.Response
{
    /// <summary>
    /// Body of the authenticate and lock-status requests: the lock identifier sent as "id".
    /// </summary>
    public class RequestChallenge<T>
    {
        public RequestChallenge(T id)
        {
            Id = id;
        }

        [JsonProperty("id")]
        public T Id { get; set; }
    }
}
