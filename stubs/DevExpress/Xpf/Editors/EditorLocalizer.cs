// Stand-in for the DevExpress editors localizer (DevExpress not served): the English button texts,
// which are the names of the ids.
namespace DevExpress.Xpf.Editors
{
    public enum EditorStringId
    {
        OK,
        Cancel
    }

    public static partial class EditorLocalizer
    {
        public static string GetString(EditorStringId id)
        {
            return id.ToString();
        }
    }
}
