using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    ///  As reponse DTO is a data model that access to the response for login API 
    /// </summary>
    /// <seealso cref="ZenmeRex.Services.WebApiClients.ResponseDto" />
    public class LoginResponseDto : ResponseDto
    {
        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>
        /// The user.
        /// </value>
        public List<UserAccountDto> user { get; set; }

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <value>
        /// The token.
        /// </value>
        public string token { get; set; }
    }
    /// <summary>
    /// Holds a single user; LoginResponseDto holds a list.
    /// </summary>
    public class UserResponseDto : ResponseDto
    {
        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>
        /// The user.
        /// </value>
        public UserAccountDto user { get; set; }
    }
}
