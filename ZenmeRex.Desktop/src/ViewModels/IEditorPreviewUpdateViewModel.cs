/*
 * Declares the editable preview over items of type T, on top of the template module base. It adds
 * selection and addition events, deletion, a bool-returning graphic add, property toggles, text
 * style updates, string-returning save and delete, an UnSelectAll flag, and error text.
 */
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.ModelEntities.ReportGeneration.Template;
using System;

namespace ZenmeRex.Desktop.ViewModels
{
    public interface IEditorPreviewUpdateViewModel<T> : ITemplateModuleBase<T>, IDisposable
    {
        event EventHandler<T> OnItemSelected;
        event EventHandler<T> OnItemAdded;
        void Delete(object data);
        bool AddGraphic(T graphic);
        void Update(string property, bool value);
        string SaveItems();
        string DeleteItems();
        bool UnSelectAll { get; set; }
        void UpdateStyle(ITextMetaData value);
        string GetErrorString();
    }
}
