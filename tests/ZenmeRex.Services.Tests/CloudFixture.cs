using System;
using System.Configuration;
using System.IO;
using Catel.IoC;
using CloudApiServer;
using Xunit;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.CommonServices.EnumMapping.Default;
using ZenmeRex.DAL.Factory.Default;
using ZenmeRex.Utils;

namespace ZenmeRex.Services.Tests
{
    /// <summary>
    /// Starts the cloud stand-in on the 127.0.0.1 address the settings (App.config) point at, as a
    /// program's App.config does; the local database goes to a fresh folder.
    /// </summary>
    public sealed class CloudFixture : IDisposable
    {
        public CloudFixture()
        {
            Server = ApiServer.Start(new Uri(ConfigurationManager.AppSettings["ZenmeRexBaseUrl"]).Port);
            Folder = Path.Combine(Path.GetTempPath(), "zenmerex-services-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            FileUtils.DataBasePath = Path.Combine(Folder, "ZenmeRex.sqlite");
            // The desktop creates the local database at its start; the services then use it.
            ServiceLocator.Default.RegisterInstance<IEnumMappingService>(new EnumMappingService());
            new DatabaseAccessFactory();
        }

        public ApiServer Server { get; }

        public string Folder { get; }

        public static string NewEmail()
        {
            return Guid.NewGuid().ToString("N") + "@example.com";
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    [CollectionDefinition("cloud")]
    public class CloudCollection : ICollectionFixture<CloudFixture>
    {
    }
}
