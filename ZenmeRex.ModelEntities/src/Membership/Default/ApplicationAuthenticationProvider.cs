namespace ZenmeRex.ModelEntities.Membership.Default
{
    /// <summary>
    /// The application authentication provider model.
    /// </summary>
    public class ApplicationAuthenticationProvider : IApplicationAuthenticationProvider
    {
        /// <summary>
        /// Gets or sets the current user.
        /// </summary>
        /// <value>The current user.</value>
        public IUser CurrentUser { get; set; }

        /// <summary>
        /// Updates the user.
        /// </summary>
        /// <param name="firstName">The first name.</param>
        /// <param name="lastName">The last name.</param>
        /// <param name="phoneNumber">The phone number.</param>
        /// <param name="country">The country.</param>
        /// <param name="languageId">The language identifier.</param>
        public void UpdateUser(string firstName, string lastName, string phoneNumber, ICountry country, string languageId)
        {
            // If a name part is null, it concatenates as empty. A null lastName gives "First "
            // with a trailing space.
            CurrentUser.FullName = firstName + " " + lastName;
            CurrentUser.FirstName = firstName;
            CurrentUser.LastName = lastName;
            CurrentUser.PhoneNumber = phoneNumber;
            // A null country clears CountryId rather than leaving the previous value. CurrentUser
            // must be set before this call, or the first assignment throws.
            CurrentUser.CountryId = (country != null) ? country.CountryId : null;
            CurrentUser.LanguageId = languageId;
        }
    }
}
