namespace ZenmeRex.ModelEntities.Membership.Default
{
    /// <summary>
    /// The role model.
    /// </summary>
    public class Role : IRole
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Role"/> class.
        /// </summary>
        /// <param name="roleId">The role identifier.</param>
        /// <param name="description">The description.</param>
        /// <param name="roleKey">The role key.</param>
        public Role(string roleId, string description, string roleKey)
        {
            // RoleId, Description and RoleKey have private setters, so only this constructor
            // assigns them.
            RoleId = roleId;
            Description = description;
            RoleKey = roleKey;
        }

        #region IRole Members

        /// <summary>
        /// Gets the role identifier.
        /// </summary>
        /// <value>The role identifier.</value>
        public string RoleId { get; private set; }
        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the role key.
        /// </summary>
        /// <value>The role key.</value>
        public string RoleKey { get; private set; }
        #endregion
    }
}
