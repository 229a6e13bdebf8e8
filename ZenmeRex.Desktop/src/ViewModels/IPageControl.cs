/*
 * Declares page visibility, page selection and a footer query, each keyed by page id.
 */
namespace ZenmeRex.Desktop.ViewModels
{
    public interface IPageControl
    {
        void UpdatePageVisibility(string id, bool visibility);
        void SelectPageById(string id);

        bool HasFooter(string id);
    }
}
