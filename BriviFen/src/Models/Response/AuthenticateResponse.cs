/*
 * Maps the JSON bodies returned by PIN authentication and lock-status requests. Optional keys land
 * in nullable properties, so an absent key reads as null rather than zero or false.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BriviFen.Models.Response
{
    public class AuthenticateResponse
    {

        [JsonProperty("statusCode")]
        public int StatusCode { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("expiresAt")]
        public long? ExpiresAt { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("retry_after")]
        public int? RetryAfter { get; set; }

        [JsonProperty("failed_attempts")]
        public int? FailedAttempts { get; set; }

        /// <summary>
        /// Converter resolves to the settings class in this Response namespace, not the one in
        /// BriviFen.Models.
        /// </summary>
        public static AuthenticateResponse FromJson(string json) => JsonConvert.DeserializeObject<AuthenticateResponse>(json, Converter.Settings);

    }

    public class LockStatusResponse
    {

        [JsonProperty("statusCode")]
        public int StatusCode { get; set; }

        /// <summary>
        /// Null means the body carried no locked key, which differs from an explicit false.
        /// </summary>
        [JsonProperty("locked")]
        public bool? Locked { get; set; }

        [JsonProperty("retry_after")]
        public int? RetryAfter { get; set; }

        [JsonProperty("failed_attempts")]
        public int? FailedAttempts { get; set; }

        public static LockStatusResponse FromJson(string json) => JsonConvert.DeserializeObject<LockStatusResponse>(json, Converter.Settings);

    }
}
