/*
 * Tests the data access layer against the SQLite database that DalFixture opens once for the whole
 * "dal" collection. Each test writes rows through the layer's own create methods or straight
 * through InsertData, gives them new Guid ids so tests on the same database do not collide on
 * keys, then reads them back through the matching retrieve calls. A helper builds a full CNX
 * insulation measurement, a group with one header and one detail linked by id, which several tests
 * save with CreateEeVeeMeasurement. Some tests cast the layer to its read or sync-status
 * interfaces to reach those methods.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CloudSyncronization.Default;
using ZenmeRex.ModelEntities.DevExpressReports;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.CnxModelEntities.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
using ZenmeRex.Utils;
using MeasurementCategory = ZenmeRex.ModelEntities.MeasurementCategory;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;

namespace ZenmeRex.DAL.Tests
{
    [Collection("dal")]
    public partial class DalTests
    {
        /// <summary>
        /// Shared by every test in the collection, so rows from one test stay in the database for
        /// the others; tests keep apart through fresh ids.
        /// </summary>
        private readonly DalFixture _db;
        private IDataAccessLayer Dal => _db.Dal;

        public DalTests(DalFixture db)
        {
            _db = db;
        }

        /// <summary>
        /// Looked up on each use from the fixture's enum mapping rather than held in a field.
        /// </summary>
        private string Active => _db.EnumMapping.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active);

        /// <summary>
        /// Builds a CNX reading with state NotAssigned whose DisplayValue is the value's ToString
        /// in the current culture, so Reading("Ohm", 1.5) displays as "1.5" under en-US and "1,5"
        /// under de-DE.
        /// </summary>
        private static CnxComplexData Reading(string unit, double value) => new CnxComplexData(EeVeeStateCode.NotAssigned, "", unit, value) { DisplayValue = value.ToString() };

        /// <summary>A CNX group with one header and one insulation detail, all with new ids.</summary>
        private MeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> NewCnxMeasurement(string detailId)
        {
            // The detail id comes from the caller, so a test can save two measurements sharing one
            // detail id; the header and group ids are always new.
            var detail = new EeVeeMeasurementDetail { MeasurementDetailId = detailId, ReadingTag = "Motor A", TestVoltage = 500, CaptureDate = DateTime.UtcNow, Measured_Resistance = Reading("Ohm", 1.5), Measured_Voltage = Reading("V", 500), Measured_Current = Reading("A", 0.2), Measured_Capacitance = Reading("F", 3) };
            // The header's user is user-1, the id the tests later pass to
            // IsMeasurementGroupAvailable.
            var header = new MeasurementHeader<IEeVeeMeasurementDetail> { MeasurementHeaderId = Guid.NewGuid().ToString(), UserAccountId = "user-1", ObjectStatusId = Active, MeasurementType = new MeasurementType("MeasurementInsulation", "Insulation", "", "", "") };
            var group = new MeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> { MeasurementGroupId = Guid.NewGuid().ToString(), ObjectStatusId = Active };
            // Each child is given its parent's id before being added, so every row saved carries
            // the key of the row above it.
            detail.MeasurementHeaderId = header.MeasurementHeaderId;
            header.MeasurementGroupId = group.MeasurementGroupId;
            header.AddMeasurementDetails(new IEeVeeMeasurementDetail[] { detail });
            group.AddMeasurementHeaders(new IMeasurementHeader<IEeVeeMeasurementDetail>[] { header });
            return group;
        }

        [Fact]
        public void SavedMeasurementIsReadBack()
        {
            var group = NewCnxMeasurement(Guid.NewGuid().ToString());
            var header = group.MeasurementHeaders[0];

            Assert.True(Dal.CreateEeVeeMeasurement(group));

            // The detail is read back by its header id; the reading tag and resistance value must
            // survive the round trip, and the group must count as available to the header's user.
            var detail = Dal.RetrieveCnxMeasurementDetailsByHeaderIdAndStatus(header.MeasurementHeaderId);
            Assert.Equal("Motor A", detail.ReadingTag);
            Assert.Equal(1.5, detail.Measured_Resistance.Value);
            Assert.True(Dal.IsMeasurementGroupAvailable("user-1", group.MeasurementGroupId));
        }

        [Fact]
        public void RenameChangesPathAndNameAndDeleteRemovesTheRow()
        {
            var id = Guid.NewGuid().ToString();
            // A bare row with only path, name and status; the test expects the rename to find it
            // from its old file path and change both path and name.
            Dal.InsertData("MeasurementDetails", new Dictionary<string, object> { { "MeasurementDetailId", id }, { "MeasurementFilePath", "/data/old/motor.is2" }, { "OriginalName", "motor.is2" }, { "ObjectStatusId", Active } });

            // Arguments are old path, new path, false, new name and old name.
            Assert.True(Dal.RenameMeasurement("/data/old/motor.is2", "/data/new/motor2.is2", false, "motor2.is2", "motor.is2"));
            Assert.Equal("/data/new/motor2.is2", Dal.RetriveMeasurementFilePathByMeasurementDetailId(id));
            Assert.Equal("motor2.is2", Dal.GetOriginalName(id));


            // DeleteData reports one affected row, after which GetOriginalName gives an empty
            // string, not null, for the id.
            Assert.Equal(1, Dal.DeleteData("MeasurementDetails", "MeasurementDetailId", id));
            Assert.Equal(string.Empty, Dal.GetOriginalName(id));
        }

        [Fact]
        public void RenamingAFolderLeavesASiblingWhoseNameStartsTheSameAlone()
        {
            // site2 begins with the same characters as site; the test expects only paths inside
            // site to move, for both plain and acoustic details, while site2's paths stay as
            // written.
            var site = Path.Combine(_db.Folder, "site");
            var sibling = Path.Combine(_db.Folder, "site2");
            var plant = Path.Combine(_db.Folder, "plant");
            Directory.CreateDirectory(plant);
            var moved = Guid.NewGuid().ToString();
            var kept = Guid.NewGuid().ToString();
            var group = Guid.NewGuid().ToString();
            var keptAcoustic = Guid.NewGuid().ToString();
            Dal.InsertData("MeasurementDetails", new Dictionary<string, object> { { "MeasurementDetailId", moved }, { "MeasurementFilePath", Path.Combine(site, "a.is2") }, { "OriginalName", "a.is2" }, { "ObjectStatusId", Active } });
            Dal.InsertData("MeasurementDetails", new Dictionary<string, object> { { "MeasurementDetailId", kept }, { "MeasurementFilePath", Path.Combine(sibling, "b.is2") }, { "OriginalName", "b.is2" }, { "ObjectStatusId", Active } });
            Dal.InsertData("AcousticMeasurementGroup", new Dictionary<string, object> { { "AcousticMeasurementGroupId", group }, { "ObjectStatusId", Active }, { "DataStatusId", 0 } });
            Dal.InsertData("AcousticMeasurementDetail", new Dictionary<string, object> { { "AcousticMeasurementDetailId", Guid.NewGuid().ToString() }, { "LocalFilePath", Path.Combine(site, "a.AS2") }, { "AcousticMeasurementGroupId", group }, { "FcCloudMeasurement", 0 } });
            Dal.InsertData("AcousticMeasurementDetail", new Dictionary<string, object> { { "AcousticMeasurementDetailId", keptAcoustic }, { "LocalFilePath", Path.Combine(sibling, "b.AS2") }, { "AcousticMeasurementGroupId", group }, { "FcCloudMeasurement", 0 } });

            // The plain details and the acoustic details are renamed by separate calls, both from
            // site to plant.
            Assert.True(Dal.RenameMeasurement(site, plant, false, "plant", "site"));
            Assert.True(Dal.RenameAcousticMeasurement(site, plant, false, "plant"));

            Assert.Equal(Path.Combine(plant, "a.is2"), Dal.RetriveMeasurementFilePathByMeasurementDetailId(moved));
            Assert.Equal(Path.Combine(sibling, "b.is2"), Dal.RetriveMeasurementFilePathByMeasurementDetailId(kept));
            // Looking up the sibling's unchanged acoustic path still finds its row, so its
            // LocalFilePath was left alone.
            Assert.Equal(new[] { keptAcoustic }, Dal.RetrieveAcousticMeasurementIdsByFilePaths(new[] { Path.Combine(sibling, "b.AS2") }));
        }

        [Fact]
        public void SyncStateOfANewUserReadsAsZero()
        {
            // A user made with only an id and an email; both getters must succeed and report 0 for
            // the sync-in-progress and idle flags.
            var user = new User { UserId = Guid.NewGuid().ToString(), Email = "new@example.org" };
            Assert.True(Dal.CreateUserIfNotExist(user));

            Assert.True(Dal.GetSyncProgressStatus(user.UserId, out var inProgress));
            Assert.Equal(0, inProgress);
            Assert.True(Dal.GetApplicationIdleStatus(user.UserId, out var idle));
            Assert.Equal(0, idle);
        }

        [Fact]
        public void UserAndSettingsAreStoredAndReadBack()
        {
            var user = new User { UserId = Guid.NewGuid().ToString(), Email = "tech@example.org", Password = "secret", RoleId = "Technician", OrganizationId = "org-1" };

            Assert.True(Dal.CreateUserIfNotExist(user));
            Assert.Equal("tech@example.org", Dal.GetUserDetailsByUserId(user.UserId).Email);

            // Writing the same key twice keeps only the later value, so Light is read back.
            Dal.WriteSetting("Theme", "Dark");
            Dal.WriteSetting("Theme", "Light");
            Assert.True(Dal.ReadSetting("Theme", out var theme));
            Assert.Equal("Light", theme);
        }

        [Fact]
        public void SyncStatusIsAddedFoundAndUpdated()
        {
            // The record starts with Id 0; the stored Id is then found by user and data type and
            // used for the update.
            var info = new SyncStatusInformation(0, "sync-user", SyncStatusInfoDataType.ThermalImage) { TotalDataCount = 5, CreatedTime = DateTime.UtcNow, ModifiedTime = DateTime.UtcNow };

            var sync = (ISyncStatusInfoDAL)Dal;

            Assert.True(sync.AddSyncStatusInformation(info));
            var stored = sync.GetSyncStatusInformation("sync-user", SyncStatusInfoDataType.ThermalImage);
            // Arguments are the record id, the user, the new total and the downloaded count, here
            // 10 and 4; the call must return non-null.
            Assert.NotNull(sync.UpdateSyncStatusInformation(stored.Id, "sync-user", 10, 4));

            var updated = sync.GetSyncStatusInformation(stored.Id);
            Assert.Equal(10, updated.TotalDataCount);
            Assert.Equal(4, updated.DownloadedDataCount);
        }

        [Fact]
        public void AssetTreeKeepsContainersAndTheirAssets()
        {
            // A three-level tree: Plant holds Hall through ParentContainerId, and Hall holds the
            // Pump asset through ContainerId.
            var root = new AssetContainer { ContainerId = Guid.NewGuid().ToString(), AdminDesc = "Plant", OrganizationId = "org-1", ObjectStatusId = Active };
            var hall = new AssetContainer { ContainerId = Guid.NewGuid().ToString(), ParentContainerId = root.ContainerId, AdminDesc = "Hall", OrganizationId = "org-1", ObjectStatusId = Active };
            var pump = new Asset { AssetId = Guid.NewGuid().ToString(), ContainerId = hall.ContainerId, AdminDesc = "Pump", OrganizationId = "org-1", ObjectStatusId = Active };

            Assert.True(_db.Assets.CreateAssetContainer(root));
            Assert.True(_db.Assets.CreateAssetContainer(hall));
            Assert.True(_db.Assets.CreateAsset(pump));

            // Only direct children are listed, so Plant's list is just Hall.
            Assert.Equal(new[] { hall.ContainerId }, _db.Assets.GetChildrenContainerIds(root.ContainerId));
            Assert.Equal("Pump", _db.Assets.GetAssetsByContainerId(hall.ContainerId).Single().AdminDesc);
            Assert.Equal("Hall", _db.Assets.GetContainerNameBasedOnId(hall.ContainerId));
        }

        [Fact]
        public void AssetListOffsetIsStoredApartFromTheContainerOffset()
        {
            var org = Guid.NewGuid().ToString();
            // One sync record per organization id holds both offsets; setting the container offset
            // to 7 and then the list offset to 40 must leave each readable with its own value.
            Assert.True(_db.Assets.AddAssetSyncStatusInformation(new AssetSyncInformation(0, SyncStatusInfoDataType.ThermalImage), org));

            Assert.True(_db.Assets.UpdateUpdatedAssetConatinerOffset(7, org));
            Assert.True(_db.Assets.UpdateUpdatedAssetListOffset(40, org));

            Assert.True(_db.Assets.GetUpdatedAssetListOffset(org, out var listOffset));
            Assert.Equal(40, listOffset);
            Assert.True(_db.Assets.GetUpdatedAssetConatinerOffset(org, out var containerOffset));
            Assert.Equal(7, containerOffset);
        }

        [Fact]
        public void DefaultTemplatesAreSeededAndSavedTemplatesListed()
        {
            // The default template name is already present before this test saves any template.
            Assert.Contains("Basic Thermal imaging", Dal.RetrieveTemplateNames());

            // Created and last modified by user-1, the id the listing below is asked for together
            // with an email.
            var template = new DevExpressTemplateData { Id = Guid.NewGuid().ToString(), Name = "Site survey", ReportType = ReportType.DevExpress_BASIC_THERMAL, LastModifiedBy = "user-1", LastModifiedTime = DateTime.UtcNow, CreationTime = DateTime.UtcNow, CreatedBy = "user-1", ObjectStatus = ObjectStatus.Active, TemplateContent = new byte[] { 1, 2 }, Version = new Version(1, 0) };
            Dal.SaveAsTemplate(template);

            Assert.Contains(Dal.RetrieveDevExpressTemplates("user-1", "tech@example.org"), t => t.Name == "Site survey");
        }

        [Fact]
        public void MissingRowsReadAsNothing()
        {
            // Each missing lookup has its own empty answer: null for a user, an empty string for a
            // name, false from ReadSetting.
            Assert.Null(Dal.GetUserDetailsByUserId("no-such-user"));
            Assert.Equal(string.Empty, Dal.GetOriginalName("no-such-detail"));
            Assert.False(Dal.ReadSetting("no-such-key", out _));
        }

        [Fact]
        public void ADuplicateIdRollsBackTheWholeSave()
        {
            var detailId = Guid.NewGuid().ToString();
            Dal.CreateEeVeeMeasurement(NewCnxMeasurement(detailId));
            // The second measurement reuses the first detail id, so saving it throws; the group
            // written in that same save must be rolled back and not be found afterwards.
            var second = NewCnxMeasurement(detailId);

            Assert.ThrowsAny<SQLiteException>(() => Dal.CreateEeVeeMeasurement(second));

            Assert.False(Dal.IsMeasurementGroupAvailable("user-1", second.MeasurementGroupId));
        }

        [Fact]
        public void ADuplicateUserIsRefusedAndTheFirstKept()
        {
            var id = Guid.NewGuid().ToString();
            Assert.True(Dal.CreateUserIfNotExist(new User { UserId = id, Email = "first@example.org" }));

            // Same id with another email: CreateUserIfNotExist returns false and the stored email
            // stays the first one.
            Assert.False(Dal.CreateUserIfNotExist(new User { UserId = id, Email = "second@example.org" }));
            Assert.Equal("first@example.org", Dal.GetUserDetailsByUserId(id).Email);
        }

        [Fact]
        public void SeedingAnExistingUserKeepsItsOtherColumns()
        {
            var id = Guid.NewGuid().ToString();
            Assert.True(Dal.CreateUserIfNotExist(new User { UserId = id, Email = "kept@example.org", OrganizationId = "org-1", Token = "token-1" }));

            // Opens a separate connection to the same database file and calls the data manager's
            // create directly with the existing id and different values; it returns false, and the
            // Token set at first creation must remain.
            using (var connection = new SQLiteConnection("Data Source=" + FileUtils.DataBasePath))
            {
                connection.Open();
                Assert.False(new SqliteDataManager(_db.EnumMapping).CreateUserIfNotExist(connection.CreateCommand(), id, "other@example.org", "", "", null, "secret", "Other", null, null, UserDeployment.UnKnown, "org-1", 0, null));
            }

            Assert.Equal("token-1", Dal.GetAllUsers(false).Single(u => u.Item1.UserId == id).Item1.Token);
        }

        [Fact]
        public void ARowWithoutDataIsRefused()
        {
            // Inserting a null column dictionary returns -1 rather than a row count.
            Assert.Equal(-1, Dal.InsertData("Reports", null));
        }

        [Fact]
        public void TheListingWithoutAUserKeepsOutDeletedDetailsAndRowsThatDoNotMatchTheSearch()
        {
            // A fresh 32-character hex string, so only rows made in this test can match the
            // search.
            var search = Guid.NewGuid().ToString("N");
            var header = Guid.NewGuid().ToString();
            var kept = Guid.NewGuid().ToString();
            var deleted = Guid.NewGuid().ToString();
            var insulation = Guid.NewGuid().ToString();
            Dal.InsertData("MeasurementHeaders", new Dictionary<string, object> { { "MeasurementHeaderId", header }, { "UserAccountId", "user-1" }, { "MeasurementTypeId", "MeasurementThermal" }, { "ObjectStatusId", Active }, { "CreatedDate", DateTime.UtcNow } });
            Dal.InsertData("MeasurementDetails", new Dictionary<string, object> { { "MeasurementDetailId", kept }, { "MeasurementHeaderId", header }, { "OriginalName", search + "_IR_1.is2" }, { "ObjectStatusId", Active } });
            // The second matching thermal detail is marked Deleted, so only the first should be
            // listed.
            Dal.InsertData("MeasurementDetails", new Dictionary<string, object> { { "MeasurementDetailId", deleted }, { "MeasurementHeaderId", header }, { "OriginalName", search + "_IR_2.is2" }, { "ObjectStatusId", _db.EnumMapping.GetObjectStatusIdFromObjectStatus(ObjectStatus.Deleted) } });
            // The insulation measurement and the acoustic file do not contain the search text, so
            // neither may appear in the listing.
            Dal.CreateEeVeeMeasurement(NewCnxMeasurement(insulation));
            Dal.InsertData("AcousticMeasurementDetail", new Dictionary<string, object> { { "AcousticMeasurementDetailId", Guid.NewGuid().ToString() }, { "Filename", "leak.AS2" }, { "FcCloudMeasurement", 0 } });

            // No user id is given; the expected result is the single active thermal detail.
            var listed = ((IFrameworkReadDataAccessLayer)Dal).RetrieveData<IMeasurementBaseData>(new MeasurementReportVirtualizationFrameworkModelEntity("", search, SortType.NewestToOldest, null, TemparatureUnit.CELSIUS), 0, 30);

            Assert.Equal(new[] { kept }, listed.Select(m => m.MeasurementDetailId));
        }

        [Fact]
        public void DetailIdsByModifiedDateFilterAcousticDetailsByTheSearchText()
        {
            var user = Guid.NewGuid().ToString();
            var group = Guid.NewGuid().ToString();
            var modified = new DateTime(2021, 3, 4, 12, 0, 0, DateTimeKind.Utc);
            // ModifiedDate is stored as text in yyyy-MM-dd HH:mm:ss form, here 2021-03-04 12:00:00
            // taken from the UTC time.
            Dal.InsertData("AcousticMeasurementGroup", new Dictionary<string, object> { { "AcousticMeasurementGroupId", group }, { "UserAccountId", user }, { "MeasurementTypeId", "MeasurementAcoustic" }, { "ObjectStatusId", Active }, { "ModifiedDate", modified.ToString("yyyy-MM-dd HH:mm:ss") }, { "DataStatusId", 0 } });
            var ids = new[] { "leak", "valve" }.Select(name =>
            {
                var id = Guid.NewGuid().ToString();
                Dal.InsertData("AcousticMeasurementDetail", new Dictionary<string, object> { { "AcousticMeasurementDetailId", id }, { "AcousticMeasurementGroupId", group }, { "FcCloudMeasurement", 0 } });
                // The searchable name is in each detail's survey row: "leak 1" and "valve 1".
                Dal.InsertData("AcousticMeasurementSurvey", new Dictionary<string, object> { { "SurveyId", Guid.NewGuid().ToString() }, { "AcousticMeasurementDetailId", id }, { "MeasurementName", name + " 1" } });
                return id;
            }).ToArray();

            // The date is passed as the local calendar day of the UTC modified time; searching
            // "leak" with the acoustic type and all categories should return only the first
            // detail.
            var found = ((IReadDataAccessLayer)Dal).RetrieveMeasurementDetailIdsByModifiedDate(user, modified.ToLocalTime().ToString("yyyy-MM-dd"), "leak", new List<string> { "MeasurementAcoustic" }, MeasurementCategory.All);

            Assert.Equal(new[] { ids[0] }, found);
        }
    }
}
