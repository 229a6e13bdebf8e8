/*
 * Defines the abstract base for the editor-info module's view model, fixing its module title to
 * "EditorInfo" and leaving the delete, update, page-deletion and measurement-update events and the
 * selection and property-status handling to subclasses.
 */
using ZenmeRex.Base.Default;
using System;
using TemplateCreationLibrary;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    #region abstract class EditorInfoViewModelBase : ModuleViewModelBase<string>, ISelectionInfo
    /// <summary>
    /// Represents a base class for the Editor Info module ViewModel. For a detailed description, please see <see cref="ModuleViewModelBase{T}" /> and <see cref="ISelectionInfo"/>.
    /// </summary>
    public abstract class EditorInfoViewModelBase : ModuleViewModelBase<string>, ISelectionInfo
    {
        public EditorInfoViewModelBase(ZenmeRexSavableModelBase savableModel, string id)
            : base(id, "EditorInfo")
        {
            Id = id;
        }

        public abstract event EventHandler<object> OnDeleteRequested;

        public abstract event EventHandler<object> OnUpdateRequested;

        /// <summary>
        /// The only concrete event here; subclasses fire it through RaiseFooterStatusChangeEvent
        /// with a page id and whether that page's footer should be included.
        /// </summary>
        public event OnFooterIncludeRequested OnFooterIncludeRequestedEvent;

        protected void RaiseFooterStatusChangeEvent(string id, bool value)
        {
            OnFooterIncludeRequestedEvent?.Invoke(id, value);
        }

        public abstract event EventHandler<string> OnDeletePageRequested;
        public abstract event EventHandler<object> OnMeasurementUpdateRequested;
        public abstract void SetSelection(ITemplateGraphic graphic);
        public abstract void NotifyItemAdded(ITemplateGraphic graphic);

        /// <summary>
        /// Values are keyed by property name for the item whose id is given.
        /// </summary>
        public abstract void SetPropertiesStatus(string id, System.Collections.Generic.Dictionary<string, object> values);
    }
    #endregion abstract class EditorInfoViewModelBase : ModuleViewModelBase<string>, ISelectionInfo
}
