using System.Threading;
using Catel.IoC;
using ExistingMeasurementSyncService;
using Xunit;
using ZenmeRex.DAL.Factory;
using ZenmeRex.MeasurementSyncronizeService.ExistingMeasurentSync.Default;
using static SyncPrograms.Tests.ProgramFixture;

namespace SyncPrograms.Tests
{
    /// <summary>003: the Windows service as mono-service runs it (OnStart, its timer's tick, OnStop).</summary>
    [Collection("programs")]
    public class ExistingMeasurementSyncTests
    {
        private readonly ProgramFixture _machine;

        public ExistingMeasurementSyncTests(ProgramFixture machine)
        {
            _machine = machine;
        }

        /// <summary>Started, it waits for the database, registers its services and builds its wrapper.</summary>
        private static ExistingMeasurementSync Start()
        {
            var service = new ExistingMeasurementSync();
            Call(service, "OnStart", new object[] { new string[0] });
            WaitFor(() => Field<ExistingMeasurementSyncWrapper>(service, "_wrapper") != null);
            return service;
        }

        [Fact]
        public void A_tick_brings_the_clouds_asset_link_into_an_earlier_measurement()
        {
            var user = _machine.SignIn(true);
            var headerId = _machine.MeasurementWaitingForAsset(user);
            var service = Start();

            Call(service, "SyncTimer_Elapsed", null, null);
            Call(service, "OnStop");

            Assert.Equal("asset-" + headerId, _machine.Dal.GetAssetIdFromMeasurementDetail(headerId));
            Assert.Equal(0, _machine.PatchRows(user));
        }

        [Fact]
        public void Stopping_during_a_sync_waits_for_it_to_end_early_and_removes_the_services()
        {
            var user = _machine.SignIn(true);
            for (var i = 0; i < 150; i++)
            {
                _machine.MeasurementWaitingForAsset(user);
            }
            var service = Start();
            var wrapper = Field<ExistingMeasurementSyncWrapper>(service, "_wrapper");
            var tick = new Thread(() => Call(service, "SyncTimer_Elapsed", null, null));
            tick.Start();
            WaitFor(() => _machine.PatchRows(user) < 150);

            Call(service, "OnStop");

            Assert.False(wrapper.IsSyncInProgress);
            Assert.False(ServiceLocator.Default.IsTypeRegistered<IDatabaseAccessFactory>());
            var left = _machine.PatchRows(user);
            Assert.InRange(left, 1, 149);
            tick.Join();
            Assert.Equal(left, _machine.PatchRows(user));
        }
    }
}
