/*
 * Names a set of actions: none, download, delete, print, email and edit.
 */
namespace ZenmeRex.UserControls.Helpers
{
    public enum Action
    {
        NONE,
        DOWNLOAD,
        DELETE,
        PRINT,
        EMAIL,
        EDIT
    }
}
