/*
 * Holds the state for a dialog that shows a report from a file path and a display name. The
 * constructor turns the wait indicator on, and the view runs the ReportLoaded command once the
 * report has finished loading, which turns the indicator off.
 */
using System.Windows;
using System.Windows.Input;

using ZenmeRex.Base.Default;

using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Messages;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ViewNonDevExpressReportViewModel : ZenmeRexCatelViewModelBase
    {
        private string _reportFilePath;
        private string _reportName;
        private bool _isWaitIndicatorVisible;

        private void OnReportLoaded()
        {
            IsWaitIndicatorVisible = false;
        }

        public ViewNonDevExpressReportViewModel(string reportFilePath, string reportName)
        {
            IsWaitIndicatorVisible = true;
            ReportFilePath = reportFilePath;
            ReportName = reportName;
            // The view must run this command when loading finishes; otherwise
            // IsWaitIndicatorVisible stays true.
            ReportLoaded = new RelayCommand(param => OnReportLoaded());
        }

        public ICommand ReportLoaded { get; }

      
        public bool IsWaitIndicatorVisible
        {
            get => _isWaitIndicatorVisible;
            set
            {
                _isWaitIndicatorVisible = value;
                RaisePropertyChanged(nameof(IsWaitIndicatorVisible));
            }
        }

        public string ReportName
        {
            get => _reportName;
            set
            {
                _reportName = value;
                RaisePropertyChanged(nameof(ReportName));
            }
        }

        public string ReportFilePath
        {
            get => _reportFilePath;
            set
            {
                _reportFilePath = value;
                RaisePropertyChanged(nameof(ReportFilePath));
            }
        }
    }
}
