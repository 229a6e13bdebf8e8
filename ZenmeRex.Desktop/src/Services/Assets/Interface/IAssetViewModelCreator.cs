/*
 * Declares a disposable factory whose one method produces an asset-assignment view model.
 */
using ZenmeRex.Desktop.ViewModels.Interface;
using System;

namespace ZenmeRex.Desktop.Services.Assets.Interface
{
    public interface IAssetViewModelCreator : IDisposable
    {
        IAssetAssignViewModel CreateAssetAssignViewModel();
    }
}
