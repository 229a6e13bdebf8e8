using CatelPL = Catel;
using ZenmeRex.Base.Default;
using System;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    #region abstract class EditorSettingControlViewModelBase : ModuleViewModelBase<string>, IEditorSettingViewModel
    /// <summary>
    /// Represents a base class for the Editor Setting module ViewModel. For a detailed description, please see <see cref="ModuleViewModelBase{T}" /> and <see cref="IEditorSettingViewModel"/>.
    /// </summary>
    public abstract class EditorSettingControlViewModelBase : ModuleViewModelBase<string>, IEditorSettingViewModel
    {
        /// <summary>
        /// The savable model and id are only passed to the base type or ignored; the module title
        /// is always "EditorSetting".
        /// </summary>
        public EditorSettingControlViewModelBase(ZenmeRexSavableModelBase savableModel, string id)
            : base(id,"EditorSetting")
        {
        }

        /// <summary>
        /// Occurs when item visibility status has been changed.
        /// </summary>
        public abstract event EventHandler<bool> OnItemVisibilityChanged;

        /// <summary>
        /// Occurs when item has been selected.
        /// </summary>
        public abstract event EventHandler<string> OnItemSelectionChanged;

        /// <summary>
        /// Virtual and untyped, unlike the abstract selection event above, so subclasses need not
        /// raise it.
        /// </summary>
        public virtual event EventHandler OnItemSelected;

        /// <summary>
        /// Stays abstract so every settings panel must handle notifications itself.
        /// </summary>
        public abstract override void Notify(object sender, string data);

        public abstract void AddPageMenu(string pageId, string name);

        public abstract void DeletePage(string pageId);

        public abstract void UpdatePageName(string pageId, string pageName);
    }
    #endregion abstract class EditorSettingControlViewModelBase : ModuleViewModelBase<string>, IEditorSettingViewModel
}
