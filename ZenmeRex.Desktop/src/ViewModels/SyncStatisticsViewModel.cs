/*
 * Declares a view model with only a parameterless constructor and no members of its own.
 */
using ZenmeRex.Base.Default;

namespace ZenmeRex.Desktop.ViewModels
{
    public class SyncStatisticsViewModel:ZenmeRexCatelViewModelBase
    {
        public SyncStatisticsViewModel():base()
        {

        }
        
    }
}
