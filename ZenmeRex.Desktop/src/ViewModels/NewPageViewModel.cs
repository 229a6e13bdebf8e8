/*
 * View model for a new-page item in the right pane that holds only an exclude-footer flag, raising
 * a change notification to bindings whenever the flag is set.
 */
using ZenmeRex.Desktop.ViewModels.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Reports;
using System.Windows;

namespace ZenmeRex.Desktop.ViewModels
{
    public class NewPageViewModel : RightPaneViewModel
    {
        bool _excludeFooter = false;

        public NewPageViewModel()
        {

        }

        public bool ExcludeFooter
        {
            get { return _excludeFooter; }
            set
            {
                _excludeFooter = value;
                RaisePropertyChanged("ExcludeFooter");
            }
        }
    }
}
