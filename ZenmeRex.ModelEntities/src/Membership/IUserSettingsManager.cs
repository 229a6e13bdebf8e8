using ZenmeRex.Base;

namespace ZenmeRex.ModelEntities.Membership
{
    /// <summary>
    /// Model based on <see cref="IUserSettings"/>.
    /// Manage the user preferences and settings.
    /// </summary>
    public interface IUserSettingsManager
    {
        /// <summary>
        /// Same members as IUserSettings.
        /// </summary>
        SortType UserLastSortType { get; set; }

        AppTab UserLastTab { get; set; }
    }
}
