/*
 * Declares a disposable widget control on a template module. It carries a command set through
 * SetCommand, plus untyped data and text metadata. It raises visibility, selection and data-update
 * events, and it can be disabled, enabled, retitled and asked for its title.
 */
using ZenmeRex.ModelEntities.ReportGeneration.Template;
using System;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation
{
    public interface ICommandableWidgetControl : ITemplateModuleBase<string>, IDisposable
    {
        ICommand Command { get; }

        void SetCommand(ICommand command);

        object Data { get; }

        ITextMetaData MetaData { get; }

        event EventHandler<bool> OnVisibilityChanged;
        event EventHandler<bool> OnItemSelectionChanged;
        event EventHandler<object> OnDataUpdated;

        void Disable();
        void Enable();
        void ChangeTitle(string name);

        string GetTitle();
    }
 
}
