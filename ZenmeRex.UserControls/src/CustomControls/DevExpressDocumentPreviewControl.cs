/*
 * Document preview that changes the DevExpress viewer's export, save and print actions. Export
 * shows a themed Save As dialog with a file name built from destinationPath, a timestamp and an
 * extension. It switches to a light theme while the dialog is open and exports only when OK is
 * chosen. Save and Print first close any open editing-field editor, then hand off to the bound
 * SaveReportCommand or to the async-utils singleton. Setting CloseEditingFields to true closes
 * that editor from a binding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Printing.Themes;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Localization;
using DevExpress.XtraReports.UI;
using ZenmeRex.UserControls.ViewModels;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.UserControls.CustomControls
{
    public class DevExpressDocumentPreviewControl : DocumentPreviewControl
    {
        private readonly string destinationPath;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;

        public static readonly DependencyProperty SaveReportCommandProperty = DependencyProperty.Register(
            "SaveReportCommand", typeof(ICommand), typeof(DevExpressDocumentPreviewControl));

        public static readonly DependencyProperty CloseEditingFieldsProperty = DependencyProperty.Register(
            "CloseEditingFields", typeof(bool), typeof(DevExpressDocumentPreviewControl), new PropertyMetadata(CloseEditingFieldsChanged));

        public DevExpressDocumentPreviewControl()
        {
            // defaultFileName is a field initializer, so it is set before this body runs;
            // destinationPath is only a prefix, completed on each export with a timestamp and
            // extension.
            var specialPathFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            destinationPath = Path.Combine(specialPathFolder, defaultFileName);
            _asyncUtilsSingleton = AsyncUtilsSingleton.Instance;
        }

        /// <summary>
        /// Shows the export options modally, with OK bound to the view model's SubmitCommand and
        /// Cancel closing the window. Returns the chosen command's Id, a boxed MessageBoxResult, or
        /// null when the dialog returns no command.
        /// </summary>
        private object ShowWindow(DevExpress.Xpf.Printing.PreviewControl.ExportOptionsViewModel exportOptionsViewModel)
        {
            var commands = new List<UICommand>
            {
                new UICommand
                {
                    Caption = DevExpress.Xpf.Editors.EditorLocalizer.GetString(DevExpress.Xpf.Editors.EditorStringId.OK), 
                    IsDefault = true, 
                    Command = exportOptionsViewModel.SubmitCommand, 
                    Id = MessageBoxResult.OK, 
                },
                new UICommand
                {
                    Caption = DevExpress.Xpf.Editors.EditorLocalizer.GetString(DevExpress.Xpf.Editors.EditorStringId.Cancel), 
                    Id = MessageBoxResult.Cancel, 
                    IsCancel = true, 
                    AllowCloseWindow = true
                }
            };

            var window = new ThemedWindow
            {
                Title = PreviewLocalizer.GetString(PreviewStringId.SaveAs_Caption), 
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = WindowStyle.ToolWindow, 
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                MaxHeight = 175, 
                Height = 175, 
                ResizeMode = ResizeMode.NoResize,
                Content = exportOptionsViewModel,
                ContentTemplate = (DataTemplate)Application.Current.FindResource(new NewDocumentViewerThemeKeyExtension
                {
                    ResourceKey = NewDocumentViewerThemeKeys.ExportOptionsViewStyle
                })
            };

            return window.ShowDialog(commands)?.Id;

        }

        /// <summary>
        /// DevExpress's export-options controller supplies the extension for the options object the
        /// view model currently holds.
        /// </summary>
        private string GetExtension(DevExpress.Xpf.Printing.PreviewControl.ExportOptionsViewModel exportOptionsModel)
        {
            var controller = DevExpress.XtraPrinting.Native.ExportOptionsControllers.ExportOptionsControllerBase.GetControllerByOptions(exportOptionsModel.ExportOptions);
            return controller.GetFileExtension(exportOptionsModel.ExportOptions);
        }

        private readonly string defaultFileName = "SELMETRA\\\\Report-";

        public override void Export(ExportFormat? format = null)
        {
            format = format ?? ExportFormat.Pdf;
            // DocumentSource must be an XtraReport; otherwise report is null and reading
            // PrintingSystem below throws.
            var report = DocumentSource as XtraReport;

            var userCurrentTheme = ApplicationThemeHelper.ApplicationThemeName;
            ApplicationThemeHelper.ApplicationThemeName = Theme.Office2016White.Name; //Temporary fix to support light theme in export options

            var exportOptionsViewModel = new DevExpressExportOptionsViewModel(report.PrintingSystem);

            // The name is destinationPath, then the local time as 14 digits (yyyyMMddHHmmss), then
            // the extension.
            var filename = destinationPath + System.DateTime.Now.ToString("yyyyMMddHHmmss") + GetExtension(exportOptionsViewModel);
            exportOptionsViewModel.FileName = filename;
            exportOptionsViewModel.ExportFormat = format.Value;

            // Only Docx gets preset options, a single page-by-page file without table layout,
            // copied into the view model's existing options with Assign; other formats keep their
            // defaults.
            switch (format)
            {
                case ExportFormat.Docx:
                    var docxExportOptions = new DocxExportOptions { ExportMode = DocxExportMode.SingleFilePageByPage, TableLayout = false};
                    exportOptionsViewModel.ExportOptions.Assign(docxExportOptions);
                    break;
            }

            var result = ShowWindow(exportOptionsViewModel)?.ToString();

            // Compared as strings: MessageBoxResult.OK and MessageBoxButton.OK both print as "OK",
            // so only the OK button passes; Cancel or a null result skips the export.
            if (result == MessageBoxButton.OK.ToString())
            {
                base.Export(exportOptionsViewModel);
            }

            // Runs whether or not the user confirmed, putting back the theme saved before the
            // dialog.
            ApplicationThemeHelper.ApplicationThemeName = userCurrentTheme;
        }

        public ICommand SaveReportCommand
        {
            get { return (ICommand)GetValue(SaveReportCommandProperty); }
            set { SetValue(SaveReportCommandProperty, value); }
        }

        public bool CloseEditingFields
        {
            get => (bool)GetValue(CloseEditingFieldsProperty);
            set => SetValue(CloseEditingFieldsProperty, value);
        }

        /// <summary>
        /// Only a change to true closes the editor; the callback fires only when the value changes,
        /// so a binding must go back to false before it can trigger again.
        /// </summary>
        private static void CloseEditingFieldsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                (d as DevExpressDocumentPreviewControl)?.CloseActiveEditingFieldEditor();
        }

        /// <summary>
        /// The editor is closed before the command runs with this control as its parameter; with no
        /// command bound, Save only closes the editor.
        /// </summary>
        public override void Save()
        {
            CloseActiveEditingFieldEditor();

            SaveReportCommand?.Execute(this);
        }

        /// <summary>
        /// After closing the editor, base.Print is passed to the async-utils singleton instead of
        /// being called here, and nothing is awaited.
        /// </summary>
        public override async void Print()
        {
            CloseActiveEditingFieldEditor();

            _asyncUtilsSingleton.ExecuteOnAsyncUIThreadOnContextIdle(base.Print);
        }
    }
}
