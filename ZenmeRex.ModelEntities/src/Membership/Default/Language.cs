namespace ZenmeRex.ModelEntities.Membership.Default
{
    /// <summary>
    /// The language model.
    /// </summary>
    public class Language : ILanguage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Language"/> class.
        /// </summary>
        /// <param name="languageId">The language identifier.</param>
        /// <param name="descritpion">The descritpion.</param>
        public Language(string languageId, string descritpion)
        {
            // Values are set once here, since the setters are private.
            LanguageId = languageId;
            Description = descritpion;
        }

        #region ILanguage Members

        /// <summary>
        /// Gets the language identifier.
        /// </summary>
        /// <value>The language identifier.</value>
        public string LanguageId { get; private set; }
        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; private set; }
        #endregion
    }
}
