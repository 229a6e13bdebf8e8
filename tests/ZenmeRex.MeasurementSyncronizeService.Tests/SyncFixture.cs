using System;
using System.IO;
using Catel.IoC;
using CloudApiServer;
using Xunit;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Factory.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Utils.ServiceLoactor;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.MeasurementSyncronizeService.Tests
{
    /// <summary>
    /// The cloud stand-in on the 127.0.0.1 port the App.config names, a fresh local
    /// database and the services joined as the programs join them.
    /// </summary>
    public sealed class SyncFixture : IDisposable
    {
        public SyncFixture()
        {
            // The stand-in answers on this process's thread pool, which Mono grows slowly: the
            // sync's blocking tasks would starve it past the 5 s server check of the handlers.
            System.Threading.ThreadPool.SetMinThreads(64, 64);
            Server = ApiServer.Start(58432);
            Folder = Path.Combine(Path.GetTempPath(), "zenmerex-sync-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            FileUtils.IsService = false;
            FileUtils.DataBasePath = Path.Combine(Folder, "ZenmeRex.sqlite");
            ServiceLocatorUtil.RegisterTypes();
            // The desktop makes the database, with the factory's parameterless constructor.
            var factory = new DatabaseAccessFactory();
            ServiceLocator.Default.RegisterInstance<IDatabaseAccessFactory>(factory);
            Dal = factory.GetDataAccessLayer<IDataAccessLayer>();
        }

        public ApiServer Server { get; }

        public string Folder { get; }

        public IDataAccessLayer Dal { get; }

        /// <summary>Registers a user in the cloud, signs in, and sets the app active and cloud sync on or off as the desktop does.</summary>
        public string SignIn(bool syncOn)
        {
            var email = Guid.NewGuid().ToString("N") + "@example.com";
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            membership.RegisterAsync(email, "secret", "Ada", "Lovelace", null, false).Wait();
            membership.LoginAsync(email, "secret").Wait();
            membership.UpdateApplicationIdleStatus(false);
            var userId = ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>().CurrentUser.UserId;
            Dal.UpdateSyncStatus(userId, syncOn ? 1 : 0);
            return userId;
        }

        public void Dispose()
        {
            Server.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>The minute-long waits between polls, shortened.</summary>
    public class ShortSleeper : IThreadSleeper
    {
        public void Sleep(int millisecondsTimeout)
        {
            System.Threading.Thread.Sleep(20);
        }
    }

    [CollectionDefinition("sync")]
    public class SyncCollection : ICollectionFixture<SyncFixture>
    {
    }
}
