/*
 * Declares a view model on ZenmeRexViewModelBase implementing IOptimalFrameworkClientViewModel and
 * IDisposable, whose only member of its own is an empty parameterless constructor.
 */
using System;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.Desktop.ViewModels.Measurement;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel
{
    public class OptimalFrameworkClientViewModel: ZenmeRexViewModelBase, IOptimalFrameworkClientViewModel, IDisposable
    {
        public OptimalFrameworkClientViewModel()
        {
            
        }  
    }
}
