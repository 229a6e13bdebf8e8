/*
 * Stores the last sort type and last tab a user chose.
 */
namespace ZenmeRex.ModelEntities.Membership
{
    public interface IUserSettings
    {
        SortType UserLastSortType { get; set; }

        AppTab UserLastTab { get; set; }
    }
}
