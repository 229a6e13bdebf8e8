using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Catel.IoC;
using CloudApiServer;
using Newtonsoft.Json;
using Xunit;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Factory.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.FenlaZaPatchModels;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Default;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Utils.ServiceLoactor;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;
using Reading = ZenmeRex.ModelEntities.CnxModelEntities.Default.MeasurementGroup<ZenmeRex.ModelEntities.CnxModelEntities.Interface.IMeasurementHeader<ZenmeRex.ModelEntities.CnxModelEntities.Interface.IEeVeeMeasurementDetail>>;

namespace SyncPrograms.Tests
{
    /// <summary>
    /// The machine the programs start on: the cloud stand-in on the App.config's port, and the
    /// desktop's database with its path in DBPath.dat (Mono's shared documents folder is "", so it
    /// lies under the working folder).
    /// </summary>
    public sealed class ProgramFixture : IDisposable
    {
        public ProgramFixture()
        {
            ThreadPool.SetMinThreads(64, 64); // as 039's Main
            Server = ApiServer.Start(47311);
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zenmerex-programs-" + Guid.NewGuid().ToString("N"))).FullName;
            FileUtils.DataBasePath = Path.GetFullPath("ZenmeRex.sqlite");
            ServiceLocatorUtil.RegisterTypes();
            Factory = new DatabaseAccessFactory();
            Directory.CreateDirectory(FileUtils.GetCommonProgramDataFolder());
            File.WriteAllText(Path.Combine(FileUtils.GetCommonProgramDataFolder(), FileUtils.DB_PATHCONFIG_FILE), FileUtils.DataBasePath + "\n" + Environment.CurrentDirectory);
        }

        public ApiServer Server { get; }

        public DatabaseAccessFactory Factory { get; }

        public IDataAccessLayer Dal => Factory.GetDataAccessLayer<IDataAccessLayer>();

        /// <summary>A user registered in the cloud and signed in on the desktop, cloud sync on or off.</summary>
        public IUser SignIn(bool syncOn)
        {
            ServiceLocatorUtil.RegisterTypes(); // a program's stop removes them
            ServiceLocator.Default.RegisterInstance<IDatabaseAccessFactory>(Factory);
            var email = Guid.NewGuid().ToString("N") + "@example.com";
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            membership.RegisterAsync(email, "secret", "Ada", "Lovelace", null, false).Wait();
            membership.LoginAsync(email, "secret").Wait();
            membership.UpdateApplicationIdleStatus(false);
            var user = ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>().CurrentUser;
            Dal.UpdateSyncStatus(user.UserId, syncOn ? 1 : 0);
            return user;
        }

        /// <summary>A new insulation reading of the user, as the CNX tool stores it.</summary>
        public Reading NewReading(IUser user)
        {
            var active = ServiceLocator.Default.ResolveType<ZenmeRex.CommonServices.EnumMapping.IEnumMappingService>().GetObjectStatusIdFromObjectStatus(ObjectStatus.Active);
            var value = new CnxComplexData(EeVeeStateCode.NotAssigned, "", "Ohm", 1.5) { DisplayValue = "1.5" };
            var detail = new EeVeeMeasurementDetail { MeasurementDetailId = Guid.NewGuid().ToString(), ReadingTag = "Motor A", TestVoltage = 500, CaptureDate = DateTime.UtcNow, Measured_Resistance = value, Measured_Voltage = value, Measured_Current = value, Measured_Capacitance = value, DataStatus = LocalDataStatus.New, ObjectStatusId = active };
            var header = new MeasurementHeader<IEeVeeMeasurementDetail> { MeasurementHeaderId = Guid.NewGuid().ToString(), UserAccountId = user.UserId, ObjectStatusId = active, DataStatus = LocalDataStatus.New, MeasurementType = new MeasurementType("MeasurementInsulation", "Insulation", "", "", "") };
            var group = new Reading { MeasurementGroupId = Guid.NewGuid().ToString(), ObjectStatusId = active, DataStatus = LocalDataStatus.New };
            detail.MeasurementHeaderId = header.MeasurementHeaderId;
            header.MeasurementGroupId = group.MeasurementGroupId;
            header.AddMeasurementDetails(new IEeVeeMeasurementDetail[] { detail });
            group.AddMeasurementHeaders(new IMeasurementHeader<IEeVeeMeasurementDetail>[] { header });
            Assert.True(Dal.CreateEeVeeMeasurement(group));
            return group;
        }

        /// <summary>Whether the reading is among the user's cloud measurements and clean locally.</summary>
        public bool IsSynced(IUser user, Reading group)
        {
            var reply = Server.Api.Handle("GET", "/user/" + user.UserId + "/measurementgroup", new NameValueCollection(), user.Token, new byte[0]);
            return Encoding.UTF8.GetString(reply.Body).Contains(group.MeasurementGroupId)
                && Dal.RetrieveCnxMeasurementDetailsByHeaderIdAndStatus(group.MeasurementHeaders[0].MeasurementHeaderId).DataStatus == LocalDataStatus.Clean;
        }

        /// <summary>
        /// A measurement taken before its asset was mapped (rows written directly: the measurement
        /// classes hold WPF previews), its patch row, and the cloud's asset link. Returns the header id.
        /// </summary>
        public string MeasurementWaitingForAsset(IUser user)
        {
            var headerId = Guid.NewGuid().ToString();
            using (var connection = new SQLiteConnection("Data Source=" + FileUtils.DataBasePath))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "INSERT INTO MeasurementHeaders (MeasurementHeaderId, UserAccountId) VALUES (@h, @u);" +
                                      "INSERT INTO MeasurementDetails (MeasurementDetailId, MeasurementHeaderId) VALUES (@d, @h)";
                command.Parameters.AddWithValue("@h", headerId);
                command.Parameters.AddWithValue("@u", user.UserId);
                command.Parameters.AddWithValue("@d", Guid.NewGuid().ToString());
                command.ExecuteNonQuery();
            }
            var ids = JsonConvert.SerializeObject(new[] { new MeasurementHeaderIdJsonModel { MeasurementHeaderId = headerId } });
            Dal.CreateFenlaZaPatchTableEntry(new FenlaZaAssetMappingPatchModel { PatchType = FenlaZaPatchType.AssetMapping, UserId = user.UserId, OrganizationId = user.OrganizationId, Content = Encoding.UTF32.GetBytes(ids) });
            var link = JsonConvert.SerializeObject(new { measHeaderId = headerId, assetId = "asset-" + headerId, assetHierarchyDesc = "Pump 1", containerHierarchyDesc = "Plant A" });
            Server.Api.Handle("POST", "/measurementheader", new NameValueCollection(), user.Token, Encoding.UTF8.GetBytes(link));
            return headerId;
        }

        public int PatchRows(IUser user) => Dal.ReadFenlaZaPatchTableEntries(user.UserId, FenlaZaPatchType.AssetMapping).Count;

        /// <summary>A process of the desktop's name (039 syncs only while it runs).</summary>
        public static Process StartDesktop()
        {
            File.Copy("/bin/sleep", "ZenmeRex", true);
            return Process.Start(Path.GetFullPath("ZenmeRex"), "300");
        }

        /// <summary>The minute-long waits between polls, shortened in every sync object a program holds.</summary>
        public static void ShortenWaits(object item, HashSet<object> seen = null)
        {
            seen = seen ?? new HashSet<object>();
            for (var type = item != null && seen.Add(item) ? item.GetType() : null; type != null && type.Assembly.GetName().Name.StartsWith("ZenmeRex"); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.FieldType == typeof(IThreadSleeper))
                        field.SetValue(item, new ShortSleeper());
                    else if (field.FieldType.IsInterface || field.FieldType.IsClass && field.FieldType != typeof(string))
                        ShortenWaits(field.GetValue(item), seen);
                }
            }
        }

        /// <summary>A member a program keeps to itself (a service's OnStart/OnStop, a timer's handler).</summary>
        public static object Call(object program, string method, params object[] args)
        {
            var type = program.GetType();
            while (type.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly) == null)
                type = type.BaseType;
            return type.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly).Invoke(program, args);
        }

        public static T Field<T>(object program, string field) => (T)program.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(program);

        public static void SetField(object program, string field, object value) => program.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(program, value);

        /// <summary>Waits (up to 30 s) for what a program does on its own thread.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 300 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        public void Dispose() => Server.Dispose();
    }

    public class ShortSleeper : IThreadSleeper
    {
        public void Sleep(int millisecondsTimeout) => Thread.Sleep(20);
    }

    [CollectionDefinition("programs")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
