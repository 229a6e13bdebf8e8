/*
 * Declares the editor toolbar module, keyed by the library text decorator. It takes status by tag,
 * raises status and action events, and returns the template name.
 */
using ZenmeRex.ModelEntities.ReportGeneration.Template;
using System;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation
{
    public interface IToolbarControl: ITemplateModuleBase<TemplateCreationLibrary.ITextDecorator>, IDisposable
    {
        event EventHandler<ITextMetaData> OnStatusChanged;

        event EventHandler<string> OnActionRequested;

        void NotifyStatus(string tag, bool value);


        string GetTemplateName();
    }
}
