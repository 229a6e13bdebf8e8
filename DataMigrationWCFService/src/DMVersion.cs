namespace DataMigrationWCFService
{
	/// <summary>
	/// Data migration versions as stored in the DM config: the number is the version the file
	/// utilities record and check (SetDMConfig / IsDMCompleted).
	/// </summary>
	public enum DMVersion
	{
		NONE = 0,
		DMv1 = 1,
		DMv3 = 3
	}
}
