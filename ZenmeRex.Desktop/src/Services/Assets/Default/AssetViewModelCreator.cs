/*
 * Singleton factory that hands out asset-assignment view models through IAssetViewModelCreator.
 * The one instance is built in the static constructor and exposed by Instance. The private
 * constructor blocks other instances. Each create call returns a new view model, and Dispose does
 * nothing.
 */
using ZenmeRex.Desktop.Services.Assets.Interface;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Interface;

namespace ZenmeRex.Desktop.Services.Assets.Default
{
    public class AssetViewModelCreator : IAssetViewModelCreator
    {
        private static readonly IAssetViewModelCreator _instance;

        static AssetViewModelCreator()
        {
            _instance = new AssetViewModelCreator();
        }

        private AssetViewModelCreator()
        {
        }

        public static IAssetViewModelCreator Instance { get { return _instance; } }

        public IAssetAssignViewModel CreateAssetAssignViewModel()
        {
            return new AssetAssignViewModel();
        }

        public void Dispose()
        {
        }
    }
}
