using ZenmeRex.ModelEntities.Membership;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Property names match the snake_case fields of the token reply so the deserializer maps them
    /// without attributes.
    /// </summary>
    public class GoogleTokenDto : ResponseDto
    {
        public string access_token { get; set; }
        /// <summary>
        /// Kept as a string, so convert it before doing any expiry arithmetic.
        /// </summary>
        public string expires_in { get; set; }
        public string refresh_token { get; set; }
        public string scope { get; set; }
        public string token_type { get; set; }
        public string id_token { get; set; }
    }

    public class GoogleUserInfoDTO : ResponseDto
    {
        public string given_name { get; set; }
        public string family_name { get; set; }
        public string email { get; set; }
    }

    /// <summary>
    /// Same as GoogleTokenDto but without refresh_token.
    /// </summary>
    public class GoogleRefreshResponseDTO : ResponseDto
    {
        public string access_token { get; set; }
        public string expires_in { get; set; }
        public string scope { get; set; }
        public string token_type { get; set; }
        public string id_token { get; set; }
    }

    public class AppleUserInfoDTO : ResponseDto
    {
        public string given_name { get; set; }
        public string family_name { get; set; }
        public string email { get; set; }
        public string id_token { get; set; }
        /// <summary>
        /// An interface type: the deserializer cannot create it from JSON, so it stays unset unless
        /// assigned in code.
        /// </summary>
        public ICountry selected_country { get; set; }
    }

    /// <summary>
    /// Request wrapper that nests the provider sign-in data under authUser.
    /// </summary>
    public class GoogleAppleSelmetraRequestDto
    {
        public OAuthDto authUser { get; set; }
    }

    public class OAuthDto
    {
        /// <summary>
        /// Gets or sets the token id.
        /// </summary>
        /// <value>
        /// The token id.
        /// </value>
        public string tokenId { get; set; }
        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        /// <value>
        /// The country.
        /// </value>
        public string country { get; set; }
        /// <summary>
        /// Gets or sets the provider.
        /// </summary>
        /// <value>
        /// The provider.
        /// </value>
        public string provider { get; set; }
        /// <summary>
        /// Gets or sets the email id.
        /// </summary>
        /// <value>
        /// The email id.
        /// </value>
        public string emailId { get; set; }
        /// <summary>
        /// Gets or sets the name of the family.
        /// </summary>
        /// <value>
        /// The name of the family.
        /// </value>
        public string familyName { get; set; }
        /// <summary>
        /// Gets or sets the name of the given.
        /// </summary>
        /// <value>
        /// The name of the given.
        /// </value>
        public string givenName { get; set; }
    }

}
