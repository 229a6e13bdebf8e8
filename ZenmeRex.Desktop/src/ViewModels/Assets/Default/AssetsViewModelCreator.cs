using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using ZenmeRex.ModelEntities;


namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
	/// <summary>
	/// This is Singleton Class, which will create Asset ViewModel Objects.
	/// </summary>
	public class AssetsViewModelCreator : IAssetsViewModelCreator
	{
		/// <summary>
		/// The lazy init is not locked, so concurrent first calls may create more than one
		/// instance; it is meant to be used from the UI thread.
		/// </summary>
		private static IAssetsViewModelCreator _instance;

		private AssetsViewModelCreator()
		{

		}

		public static IAssetsViewModelCreator Instance
		{
			// Created on first access and reused afterward.
			get { return _instance ?? (_instance = new AssetsViewModelCreator()); }
		}
        /// <summary>
        /// This function will create ViewModel of AddTestPointComponentViewModel
        /// </summary>
        public AddTestPointComponentViewModel CreateAddTestPointComponentViewModel(string opId, string rootAssetId, string containerId)
		{
			return new AddTestPointComponentViewModel(opId,rootAssetId,containerId);
		}

        /// <summary>
        /// This function will create ViewModel of AssetTestPointsMovetreeViewModel
        /// </summary>
        public AssetTestPointsMovetreeViewModel CreateAssetTestPointsMovetreeViewModel(string assetId, string name)
		{
			return new AssetTestPointsMovetreeViewModel(assetId, name);
		}

        /// <summary>
        /// This function will create ViewModel of DeleteTestPointComponent
        /// </summary>
        public DeleteTestPointViewModel CreateDeleteTestPointViewModel(string opId, string name)
		{
			return new DeleteTestPointViewModel(opId, name);
		}

        /// <summary>
        /// This function will create ViewModel of RenameTestPointComponent
        /// </summary>
        public RenameTestPointComponentViewModel CreateRenameTestPointComponentViewModel(string opId, string name)
		{
			return new RenameTestPointComponentViewModel(opId, name);
		}

        /// <summary>
        /// This function will create ViewModel of UpdateAssetStatusUserControlViewModel
        /// </summary>
        
        public UpdateAssetStatusUserControlViewModel CreateUpdateAssetStatusUserControlViewModel(AssetSeverityStatus status,
            AssetSeverityColor severityColor, AssetViewModel assetModel)
        {
            return new UpdateAssetStatusUserControlViewModel(status, severityColor, assetModel);
        }
        
    }
}
