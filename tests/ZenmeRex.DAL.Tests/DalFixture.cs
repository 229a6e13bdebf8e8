/*
 * Builds one SQLite database in a new temp folder for the "dal" test collection and exposes the
 * general and asset data-access layers the factory hands out. The database path, the IsService
 * flag and the enum mapping registration are all set before the factory is created, so they are in
 * place when it builds the database. Dispose removes the folder.
 */
using System;
using Xunit;
using System.IO;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.CommonServices.EnumMapping.Default;
using ZenmeRex.DAL.Factory.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Tests
{
    /// <summary>
    /// A database made from Schema.sql in a temp folder, the way the program makes it: through the
    /// factory's DataAccessLayer on the path FileUtils gives.
    /// </summary>
    public class DalFixture : IDisposable
    {
        /// <summary>
        /// A new GUID per run keeps each run's database apart from earlier ones.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "zenmerex-dal-" + Guid.NewGuid().ToString("N"));

        public IEnumMappingService EnumMapping { get; } = new EnumMappingService();

        public IDataAccessLayer Dal { get; }

        public IAssetDataAccessLayer Assets { get; }

        public DalFixture()
        {
            Directory.CreateDirectory(Folder);
            FileUtils.IsService = false;
            FileUtils.DataBasePath = Path.Combine(Folder, "ZenmeRex.sqlite");
            // The same mapping instance is both registered and exposed, so tests see the one the
            // data layers resolve.
            ServiceLocator.Default.RegisterInstance<IEnumMappingService>(EnumMapping);
            var factory = new DatabaseAccessFactory();
            Dal = factory.GetDataAccessLayer<IDataAccessLayer>();
            Assets = factory.GetDataAccessLayer<IAssetDataAccessLayer>();
        }

        public void Dispose()
        {
            // An IOException while deleting is ignored, leaving the folder behind rather than
            // failing teardown.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("dal")]
    public class DalCollection : ICollectionFixture<DalFixture> { }
}
