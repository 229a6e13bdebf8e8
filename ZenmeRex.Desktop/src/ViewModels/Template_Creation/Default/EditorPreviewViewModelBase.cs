/*
 * Defines the abstract base for the editor-preview module's view model, fixing its module title to
 * "EditorPreview" and combining the preview, preview-update and page-control contracts. Apart from
 * storing the preview toolbar control handed to the constructor, every member is abstract, so
 * subclasses supply graphic adding and deletion, saving, page selection and visibility, footer
 * handling, titles and appendices.
 */
using CatelPL = Catel;
using ZenmeRex.Base.Default;
using System;
using TemplateCreationLibrary;
using ZenmeRex.ModelEntities.ReportGeneration.Template;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    #region abstract class EditorPreviewViewModelBase : ModuleViewModelBase<string>, IEditorPreviewViewModel<IGraphicBase>
    /// <summary>
    /// Represents a base class for the Editor Preview module ViewModel. For a detailed description, please see <see cref="ModuleViewModelBase{T}" /> and <see cref="IEditorPreviewViewModel{T}"/>.
    /// </summary>
    public abstract class EditorPreviewViewModelBase : ModuleViewModelBase<string>, IEditorPreviewViewModel<IGraphicBase>, IEditorPreviewUpdateViewModel<IGraphicBase>, IPageControl
    {
        public EditorPreviewViewModelBase(ZenmeRexSavableModelBase savableModel, string id,IPreviewToolbarControl previewToolbarControl)
            : base(id,"EditorPreview")
        {
            Id = id;
            PreviewToolbar = previewToolbarControl;
        }

        /// <summary>
        /// Overloaded by the Update(string, bool) below, which takes a property name and a flag
        /// instead of an object.
        /// </summary>
        public abstract void Update(object data);

        public abstract void Update(string property, bool value);

        public abstract void Delete(object data);

        public abstract bool AddGraphic(IGraphicBase graphic);

        public abstract string SaveItems();

        public abstract string DeleteItems();

        public abstract bool UnSelectAll { get; set; }

        public abstract event EventHandler<IGraphicBase> OnItemSelected;

        public abstract event EventHandler<IGraphicBase> OnItemAdded;

        public abstract event EventHandler<int> OnPageSelectionChanged;

        public abstract void UpdateStyle(ITextMetaData data);


        public abstract void UpdatePageVisibility(string id, bool visibility);

        public abstract void SelectPageById(string id);

        /// <summary>
        /// Paired with IncludeOrExcludeFooter: one reports whether the page with the given id has a
        /// footer, the other sets it.
        /// </summary>
        public abstract bool HasFooter(string id);
        public abstract void IncludeOrExcludeFooter(string id, bool shouldInclude);
        public abstract void SetNewTempleId(string id);

        public abstract string GetErrorString();

        IPreviewToolbarControl _previewToolbarControl;
        /// <summary>
        /// Assigned once from the constructor; the private setter lets subclasses read the toolbar
        /// but not replace it.
        /// </summary>
        public IPreviewToolbarControl PreviewToolbar
        {
            get
            {
                return _previewToolbarControl;
            }
            private set
            {
                _previewToolbarControl = value;
            }
        }

        public abstract int GetVisiblePageCount();

        public abstract void AddAppendix(string pageId);

        public abstract void Notify(object sender, IGraphicBase data);
        public abstract void ChangeTitle(string id, string name);
        public abstract string GetTitle(string id);
        public abstract void DeletePage(string pageId);

    }
    #endregion abstract class EditorPreviewViewModelBase : ModuleViewModelBase<string>, IEditorPreviewViewModel<IGraphicBase>
}
