/*
 * Declares the template editor as four read-only parts: toolbar, settings, preview and info. It
 * raises a successful-save event with a title and a data string, and a reset-to-default event.
 */
using System;
using Catel.MVVM;
using ZenmeRex.ModelEntities.ReportGeneration.Template;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation
{
    public delegate void OnSaveSuccessDelegate(string title, string data);
    public interface ITemplateEditorViewModel: IDisposable
    {
         event OnSaveSuccessDelegate OnSuccessfulSaveEvent;

         event EventHandler OnResetDefaultEvent;

        IToolbarControl ToolBarViewModel { get; }

        IEditorSettingViewModel SettingsViewModel { get; }

        IEditorPreviewViewModel<TemplateCreationLibrary.IGraphicBase> PreviewViewModel { get; }

        ISelectionInfo InfoViewModel { get; }
    }
}
