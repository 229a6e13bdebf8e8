namespace ZenmeRex.ModelEntities.Membership.Default
{
	/// <summary>
	/// The usersettings model.
	/// </summary>
    public class UserSettings : IUserSettings
    {
		#region -- Public Properties --
		/// <summary>
		/// Gets or sets the user last sort type.
		/// </summary>
		/// <value>The user last sort type.</value>
        public SortType UserLastSortType { get; set; }

		/// <summary>
		/// Gets or sets the user last tab.
		/// </summary>
		/// <value>The user last tab.</value>
        public AppTab UserLastTab { get; set; }
		#endregion
    }
}
