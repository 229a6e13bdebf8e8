/*
 * Declares a template module's id, visibility, and a notify call carrying sender and data.
 */
namespace ZenmeRex.Desktop.ViewModels
{
    public interface ITemplateModuleBase<T>
    {
        string Id { get; }
        bool IsVisible { get; }
        void Notify(object sender, T data);
    }
}
