namespace ZenmeRex.ModelEntities.Membership.Default
{
	/// <summary>
	/// The authentication token model.
	/// </summary>
    public class ToolAuthentication : IToolAuthentication
    {
		#region -- Public Properties --
		/// <summary>
		/// Gets the tool serial number.
		/// </summary>
		/// <value>The tool serial number.</value>
        public string SerialNumber { get; set; }

		/// <summary>
		/// Gets the token.
		/// </summary>
		/// <value>The token.</value>
        public string Token { get; set; }

		/// <summary>
		/// Gets the token validity.
		/// </summary>
		/// <value>The token validity.</value>
        public long TokenValidity { get; set; }

		/// <summary>
		/// Gets the pin.
		/// </summary>
		/// <value>The pin.</value>
        public string PIN { get; set; }

		/// <summary>
		/// Gets or sets the user account id.
		/// </summary>
		/// <value>The user account id.</value>
        public string UserAccountId { get; set; }
		#endregion
    }
}
