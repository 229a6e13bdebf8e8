/*
 * Checks two dialog view models. The progress dialog cancels the token source it was given and
 * raises change notices as the count moves. The export options view model keeps the report's
 * printing system and picks its options from the chosen format.
 */
using System.Collections.Generic;
using System.Threading;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using Xunit;
using ZenmeRex.UserControls.ViewModels;

public class ViewModelTests
{
    [Fact]
    public void ProgressDialogCancelsItsTokenAndReportsProgress()
    {
        var tokenSource = new CancellationTokenSource();
        var viewModel = new ProgressDialogViewModel(tokenSource, "Exporting");
        var changed = new List<string>();
        // Collects the names of raised properties so the count change can be checked.
        viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

        viewModel.CurrentCount = 3;
        viewModel.DoCancel.Execute(null);

        Assert.True(tokenSource.IsCancellationRequested);
        Assert.True(viewModel.IsCancelable && viewModel.ShowCount);
        Assert.Equal("Exporting", viewModel.Message);
        Assert.Contains("CurrentCount", changed);
    }

    [Fact]
    public void ProgressDialogWithoutTokenHidesCancelAndCancelsSafely()
    {
        var viewModel = new ProgressDialogViewModel("Loading");

        // With no token source the cancel command still runs without throwing, and the dialog is
        // not cancelable.
        viewModel.DoCancel.Execute(null);

        Assert.False(viewModel.IsCancelable);
        Assert.Null(viewModel.TokenSource);
    }

    [Fact]
    public void ExportOptionsGoToTheReportsPrintingSystem()
    {
        var printingSystem = new PrintingSystemBase();
        // Setting ExportFormat to Docx gives Docx export options.
        var viewModel = new DevExpressExportOptionsViewModel(printingSystem) { ExportFormat = ExportFormat.Docx };

        Assert.Same(printingSystem, viewModel.PrintingSystem);
        Assert.IsType<DocxExportOptions>(viewModel.ExportOptions);
    }
}
