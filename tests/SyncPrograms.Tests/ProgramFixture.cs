using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Catel.IoC;
using CloudApiServer;
using Xunit;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Factory.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Utils.ServiceLoactor;
using ZenmeRex.Utils;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;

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
            ThreadPool.SetMinThreads(64, 64); // as 030's and 039's Main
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
        public IMeasurementHeader<IEeVeeMeasurementDetail> NewReading(IUser user)
        {
            string Id() => Guid.NewGuid().ToString();
            var active = ServiceLocator.Default.ResolveType<IEnumMappingService>().GetObjectStatusIdFromObjectStatus(ObjectStatus.Active);
            var value = new CnxComplexData(EeVeeStateCode.NotAssigned, "", "Ohm", 1.5) { DisplayValue = "1.5" };
            var detail = new EeVeeMeasurementDetail { MeasurementDetailId = Id(), ReadingTag = "Motor A", TestVoltage = 500, CaptureDate = DateTime.UtcNow, Measured_Resistance = value, Measured_Voltage = value, Measured_Current = value, Measured_Capacitance = value, DataStatus = LocalDataStatus.New, ObjectStatusId = active };
            var header = new MeasurementHeader<IEeVeeMeasurementDetail> { MeasurementHeaderId = Id(), UserAccountId = user.UserId, ObjectStatusId = active, DataStatus = LocalDataStatus.New, MeasurementType = new MeasurementType("MeasurementInsulation", "Insulation", "", "", "") };
            var group = new MeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> { MeasurementGroupId = Id(), ObjectStatusId = active, DataStatus = LocalDataStatus.New };
            detail.MeasurementHeaderId = header.MeasurementHeaderId;
            header.MeasurementGroupId = group.MeasurementGroupId;
            header.AddMeasurementDetails(new IEeVeeMeasurementDetail[] { detail });
            group.AddMeasurementHeaders(new[] { header });
            Assert.True(Dal.CreateEeVeeMeasurement(group));
            return header;
        }

        /// <summary>Whether the reading is among the user's measurements in the cloud and clean locally.</summary>
        public bool IsSynced(IUser user, IMeasurementHeader<IEeVeeMeasurementDetail> reading)
        {
            var cloud = Server.Api.Handle("GET", "/user/" + user.UserId + "/measurementgroup", new NameValueCollection(), user.Token, new byte[0]);
            return Encoding.UTF8.GetString(cloud.Body).Contains(reading.MeasurementGroupId)
                && Dal.RetrieveCnxMeasurementDetailsByHeaderIdAndStatus(reading.MeasurementHeaderId).DataStatus == LocalDataStatus.Clean;
        }

        /// <summary>A process of the desktop's name (039 syncs only while it runs).</summary>
        public static Process StartDesktop()
        {
            File.Copy("/bin/sleep", "ZenmeRex", true);
            return Process.Start(Path.GetFullPath("ZenmeRex"), "300");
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

        /// <summary>Waits (up to 30 s) for what a program does on its own thread.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 300 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(Environment.CurrentDirectory, true);
        }
    }

    [CollectionDefinition("programs")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
