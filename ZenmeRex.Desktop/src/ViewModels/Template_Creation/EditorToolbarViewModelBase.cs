using ZenmeRex.ModelEntities.ReportGeneration.Template;
using System;
using TemplateCreationLibrary;
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation
{
    /// <summary>
    /// Shared contract for template editor toolbars. Hosts send in the selected element through
    /// Notify and enable flags through NotifyStatus, and read edits from OnStatusChanged and
    /// actions from OnActionRequested.
    /// </summary>
    public abstract class EditorToolbarViewModelBase :
        ModuleViewModelBase<ITextDecorator>, IToolbarControl, ITemplateModuleBase<ITextDecorator>, IDisposable
    {
        public EditorToolbarViewModelBase(string id, string title) : base(id, title)
        {
        }
        public abstract event EventHandler<ITextMetaData> OnStatusChanged;
        public abstract event EventHandler<string> OnActionRequested;
        public abstract override void Notify(object sender, ITextDecorator data);
        public abstract void NotifyStatus(string tag, bool value);
        public abstract string GetTemplateName();
    }
}
