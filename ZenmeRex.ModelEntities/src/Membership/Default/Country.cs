namespace ZenmeRex.ModelEntities.Membership.Default
{
    /// <summary>
    /// The country model.
    /// </summary>
    public class Country: ICountry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Country"/> class.
        /// </summary>
        /// <param name="countryId">The country identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="code">The code.</param>
        /// <param name="continentCode">The continent code.</param>
        public Country(string countryId, string name, string code, string continentCode)
        {
            // Values are stored as given, with no validation. Because the setters are public, a
            // caller can change an instance after it is built.
            CountryId = countryId;
            Name = name;
            Code = code;
            ContinentCode = continentCode;
        }
        #region ICountry Members

        /// <summary>
        /// Gets or sets the country identifier.
        /// </summary>
        /// <value>The country identifier.</value>
        public string CountryId { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the continent code.
        /// </summary>
        /// <value>The continent code.</value>
        public string ContinentCode { get; set; }
        #endregion
    }
}
