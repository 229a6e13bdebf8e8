/*
 * Lists report save choices: none, discard, insert, update, or create a new version.
 */
namespace ZenmeRex.Desktop.Views
{
    public enum ReportSaveOption
    {
        None,
        Discard,
        Insert,
        Update,
        CreateNewVersion
    }
}
