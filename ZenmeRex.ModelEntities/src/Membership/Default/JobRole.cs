namespace ZenmeRex.ModelEntities.Membership.Default
{
    /// <summary>
    /// The job role model.
    /// </summary>
    public class JobRole : IJobRole
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobRole"/> class.
        /// </summary>
        /// <param name="roleId">The role identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="visibilityFlag">if set to <c>true</c> [visibility flag].</param>
        public JobRole(string roleId, string name, int sortOrder, bool visibilityFlag = false)
        {
            // visibilityFlag defaults to false when omitted. SortOrder is stored as given, with no
            // check on its range.
            JobRoleId = roleId;
            Name = name;
            SortOrder = sortOrder;
            VisibilityFlag = visibilityFlag;
        }

        #region IJobRole Members

        /// <summary>
        /// Gets the job role identifier.
        /// </summary>
        /// <value>The job role identifier.</value>
        public string JobRoleId { get; set; }
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets the sort order.
        /// </summary>
        /// <value>The sort order.</value>
        public int SortOrder { get; set; }
        /// <summary>
        /// Gets a value indicating whether [visibility flag].
        /// </summary>
        /// <value><c>true</c> if [visibility flag]; otherwise, <c>false</c>.</value>
        public bool VisibilityFlag { get; set; }

        #endregion
    }
}
