/*
 * Serves as the abstract base for view models of widgets rendered dynamically in the template
 * editor, holding a command, untyped Data and text metadata alongside the module id and title.
 * Subclasses report changes through the protected Raise helpers, which forward to the public
 * events and pass the widget's Id as the sender for selection and status events so listeners can
 * tell widgets apart.
 */
using System;
using System.Windows.Input;
using CatelPL = Catel;
using ZenmeRex.ModelEntities.ReportGeneration.Template;
using ZenmeRex.Base.Default;
using TemplateCreationLibrary;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public abstract class DynamicRenderControlViewModel : ModuleViewModelBase<string>, IPageDecoratorCommand, ICommandableWidgetControl
    {
        protected void RaiseVisibilityChanged(object sender, bool visible)
        {
            OnVisibilityChanged?.Invoke(sender, visible);
        }

        /// <summary>
        /// Fires only while visible, so the value delivered is always true; a hidden widget raises
        /// nothing.
        /// </summary>
        protected void RaiseSelctionChangedIfVisible()
        {
            if (IsVisible)
            {
                OnItemSelectionChanged?.Invoke(Id, IsVisible);
            }
        }

        protected void RaiseStatusChanged(string token, bool value)
        {
            this.OnItemStatusChanged?.Invoke(Id, token,value);
        }

        public DynamicRenderControlViewModel(string id, string title, ICommand commad): base(id, title)
        {
            Command = commad;
        }
        /// <summary>
        /// Set by the constructor; the setter is protected, so outside code replaces it only
        /// through SetCommand.
        /// </summary>
        public ICommand Command { get; protected set; }
        public virtual event EventHandler<object> OnDataUpdated;
        public event EventHandler<bool> OnVisibilityChanged;
        public event EventHandler<bool> OnItemSelectionChanged;
        public event OnItemStatusChanged OnItemStatusChanged;
        public object Data { get; set; }
        public ITextMetaData MetaData { get; set; }
        public virtual bool HasNoFooter { get; set; }
        public virtual bool HasIncludedBorder { get; set; }
        public override void Notify(object sender, string data)
        {
        }
        public void SetCommand(ICommand command)
        {
            Command = command;
        }

        public virtual void Disable()
        {
        }
        public virtual void Enable()
        {
        }
        public virtual void ChangeTitle(string name)
        {
            Title = name;
        }

        public virtual string GetTitle()
        {
            return Title;
        }
    }
}
