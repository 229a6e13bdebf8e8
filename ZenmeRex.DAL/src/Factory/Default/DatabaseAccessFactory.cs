using System;
using ZenmeRex.DAL.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.DAL.Interface.DevExpressReport;

#region UsedNamespaces

using ZenmeRex.CommonServices.EnumMapping;

#endregion

namespace ZenmeRex.DAL.Factory.Default
{
    /// <summary>
    /// This class is to generate different data access layers
    /// </summary>
    public sealed class DatabaseAccessFactory : IDatabaseAccessFactory
    {                
        /// <summary>
        /// Data Access Layer
        /// </summary>
        private readonly IDataAccessLayer _dataAccessLayer;
        /// <summary>
        /// Asset Data Access Layer
        /// </summary>
        private readonly IAssetDataAccessLayer _assetDataAccessLayer;
        /// <summary>
        /// File Management Data Access Layer
        /// </summary>
        private readonly IFileManagementDataAccessLayer _fileManagementDataAccessLayer;

        /// <summary>
        /// Report Data Access Layer
        /// </summary>
        private readonly IReportDataAccessLayer _reportDataAccessLayer;

        /// <summary>
        /// Initialize the DatabaseAccessFactory
        /// </summary>
        public DatabaseAccessFactory()
        {
            // Each layer is created once per factory, so every request for the same interface
            // returns the same shared instance for the factory's lifetime.
            _dataAccessLayer = new DataAccessLayer();
            _assetDataAccessLayer = new AssetDataAccessLayer();
            _fileManagementDataAccessLayer = new FileManagementDataAccessLayer();
            _reportDataAccessLayer = new ReportDataAccessLayer();
        }

        /// <summary>
        /// Only the general data-access layer receives the mapping service; the asset,
        /// file-management and report layers are built the same way as in the parameterless
        /// constructor.
        /// </summary>
        public DatabaseAccessFactory(IEnumMappingService _enumMappingService)
        {
            _dataAccessLayer = new DataAccessLayer(_enumMappingService);
            _assetDataAccessLayer = new AssetDataAccessLayer();
            _fileManagementDataAccessLayer = new FileManagementDataAccessLayer();
            _reportDataAccessLayer = new ReportDataAccessLayer();
        }

        /// <summary>
        /// Generate the required Data Access layer
        /// </summary>
        /// <typeparam name="T">Type of data access layer</typeparam>
        /// <returns>Data Access Layer</returns>
        public T GetDataAccessLayer<T>() where T : class
        {
            // Matching is by exact type identity, so asking for a derived or concrete class rather
            // than one of these four interfaces falls through to null.
            if (typeof(T) == typeof(IDataAccessLayer))
            {
                return _dataAccessLayer as T;
            }

            if (typeof(T) == typeof(IAssetDataAccessLayer))
            {
                return _assetDataAccessLayer as T;
            }

            if (typeof(T) == typeof(IFileManagementDataAccessLayer))
            {
                return _fileManagementDataAccessLayer as T;
            }

            if (typeof(T) == typeof(IReportDataAccessLayer))
            {
                return _reportDataAccessLayer as T;
            }

            // Callers must check for null, since an unrecognised type yields no layer instead of
            // an exception.
            return null;
        }
    }
}
