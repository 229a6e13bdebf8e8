/*
 * Declares a contract for items exposing only a read-only string identifier.
 */
namespace ZenmeRex.UserControls.CustomControls
{
    public interface IItem
    {
        string Id { get; }
    }
}
