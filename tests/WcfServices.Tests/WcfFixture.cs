using System;
using System.Configuration;
using System.IO;
using System.Data.SQLite;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using AssetWcfService;
using DataMigrationWCFService;
using MeasurementImportWcfService;
using System.Text;
using System.Threading;
using Catel.IoC;
using CloudApiServer;
using Newtonsoft.Json.Linq;
using Xunit;
using ZenmeRex.DAL.Factory.Default;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Utils.ServiceLoactor;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

namespace WcfServices.Tests
{
    /// <summary>
    /// What FCServiceHost finds when it starts: the database the desktop made, a user signed in
    /// (against the cloud stand-in on the App.config address) with a folder under Documents/ZenmeRex,
    /// and the services registered as InitialiseServiceHosts registers them.
    /// </summary>
    public sealed class WcfFixture : IDisposable
    {
        public WcfFixture()
        {
            Server = ApiServer.Start(new Uri(ConfigurationManager.AppSettings["ZenmeRexBaseUrl"]).Port);
            Folder = Path.Combine(Path.GetTempPath(), "zenmerex-wcf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            FileUtils.DataBasePath = Path.Combine(Folder, "ZenmeRex.sqlite");
            ServiceLocatorUtil.RegisterTypes();
            new DatabaseAccessFactory();
            Email = Guid.NewGuid().ToString("N") + "@example.com";
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            membership.RegisterAsync(Email, "secret", "Ada", "Lovelace", null, false).Wait();
            membership.LoginAsync(Email, "secret").Wait();
            var measurements = ServiceLocator.Default.ResolveType<IMeasurementService>();
            if (!measurements.LoadReferenceDataFromDataBase())
            {
                measurements.RefreshReferenceData().Wait();
            }
            MailFolder = Path.Combine(FileUtils.GetSelmetraDirectoryPath(), Email);
            Directory.CreateDirectory(MailFolder);
            // The data-migration config goes to a folder relative to the working directory here.
            Environment.CurrentDirectory = Folder;
            Documents = Path.Combine(Folder, "documents");
            Directory.CreateDirectory(Documents);
            // FCServiceHost's three hosts, from its configuration; they stay open for all the tests
            // (closing a net.tcp host races in Mono's listener loop). The migration service works on
            // a test Documents folder instead of the user's.
            var migration = new DataMigrationService((IFileUtilInstance)new DocumentsElsewhere(this).GetTransparentProxy());
            foreach (var host in new[] { new ServiceHost(typeof(AssetService)), new ServiceHost(typeof(MeasurementImportService)), new ServiceHost(migration) })
            {
                host.Open();
            }
        }

        /// <summary>Stands for Documents/ZenmeRex in the data migration.</summary>
        public string Documents { get; set; }

        public ApiServer Server { get; }

        public string Folder { get; }

        public string Email { get; }

        public string MailFolder { get; }

        /// <summary>Puts an asset into the cloud stand-in as the signed-in user; gives its id.</summary>
        public string PostCloudAsset(string serialNumber, string modelName, string description)
        {
            var login = Server.Api.Handle("POST", "login", null, null, Json(new JObject { ["email"] = Email, ["password"] = "secret" }));
            var token = (string)JObject.Parse(Encoding.UTF8.GetString(login.Body))["token"];
            var reply = Server.Api.Handle("POST", "asset", null, token, Json(new JObject { ["serialNum"] = serialNumber, ["modelName"] = modelName, ["adminDesc"] = description }));
            return (string)JObject.Parse(Encoding.UTF8.GetString(reply.Body))["asset"]["assetId"];
        }

        /// <summary>An acoustic imager survey (.as2): a zip whose Metadata.json describes it.</summary>
        public static void WriteSurvey(string path)
        {
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("Metadata.json").Open()))
            {
                writer.Write("{\"captureMode\":\"LEAQ\",\"version\":\"1.0\",\"instrument\":{\"type\":\"II900\"},\"survey\":{\"timestamp\":1700000000000},\"tags\":{}}");
            }
        }

        /// <summary>Polls for up to 30 s; a read that meets the database busy counts as not yet.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 300; i++)
            {
                try
                {
                    if (condition())
                    {
                        return true;
                    }
                }
                catch (SQLiteException)
                {
                }
                Thread.Sleep(100);
            }
            return false;
        }

        private static byte[] Json(JObject json)
        {
            return Encoding.UTF8.GetBytes(json.ToString());
        }

        public void Dispose()
        {
            Server.Dispose();
            try { Directory.Delete(MailFolder, true); } catch (IOException) { }
        }
    }

    /// <summary>The program's file utilities, with the ZenmeRex Documents folder at the fixture's Documents.</summary>
    public sealed class DocumentsElsewhere : RealProxy
    {
        private readonly WcfFixture _fixture;

        public DocumentsElsewhere(WcfFixture fixture) : base(typeof(IFileUtilInstance))
        {
            _fixture = fixture;
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            if (call.MethodName == nameof(IFileUtilInstance.GetSelmetraDirectoryPath))
            {
                return new ReturnMessage(_fixture.Documents, null, 0, call.LogicalCallContext, call);
            }
            try
            {
                var args = call.Args;
                var result = call.MethodBase.Invoke(FileUtilInstance.Instance, args);
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
        }
    }

    [CollectionDefinition("wcf")]
    public class WcfCollection : ICollectionFixture<WcfFixture>
    {
    }
}
