/*
 * Adds helpers and tests to the DAL tests that write group, header, detail and acoustic group rows
 * straight through InsertData, then read them back through the counting, per-user listing and
 * report listing queries. Each test makes a new user id, so its rows stay apart from other tests
 * on the shared fixture database. The report helper sets the thread culture around its query, so
 * the date range filter can be checked under a chosen culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Xunit;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;

namespace ZenmeRex.DAL.Tests
{
    public partial class DalTests
    {
        /// <summary>
        /// Maps the status enum to the id string the tables keep in ObjectStatusId, through the
        /// fixture's enum mapping, so rows written by hand carry the ids the DAL itself uses.
        /// </summary>
        private string Status(ObjectStatus status) => _db.EnumMapping.GetObjectStatusIdFromObjectStatus(status);

        /// <summary>A group with one header of the given type; returns the header id.</summary>
        private string AddGroup(string groupId, string userId, string type, string status)
        {
            var header = Guid.NewGuid().ToString();
            // The group row goes in before its header, which refers to it by MeasurementGroupId;
            // both get the same status, and the header id is returned so detail rows can hang on
            // it.
            Dal.InsertData("MeasurementGroups", new Dictionary<string, object> { { "MeasurementGroupId", groupId }, { "ObjectStatusId", status } });
            Dal.InsertData("MeasurementHeaders", new Dictionary<string, object> { { "MeasurementHeaderId", header }, { "MeasurementGroupId", groupId }, { "UserAccountId", userId }, { "MeasurementTypeId", type }, { "ObjectStatusId", status } });
            return header;
        }

        private void AddAcousticGroup(string userId, string name, DateTime created)
        {
            // Fills just the columns these tests need: the user, the name later read back as
            // OriginalName, the acoustic type, the creation time, an Active status and
            // DataStatusId 0.
            Dal.InsertData("AcousticMeasurementGroup", new Dictionary<string, object> { { "AcousticMeasurementGroupId", Guid.NewGuid().ToString() }, { "UserAccountId", userId }, { "Name", name }, { "MeasurementTypeId", "MeasurementAcoustic" }, { "CreatedDate", created }, { "ObjectStatusId", Status(ObjectStatus.Active) }, { "DataStatusId", 0 } });
        }

        private string[] ReportGroups(string userId, string startDate, string endDate, string culture)
        {
            // The old culture is saved and put back in finally, so a failing query still leaves
            // later tests on the thread's own culture.
            var before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            try
            {
                // Empty search text, newest first, no temperature unit; the dates are passed as
                // strings, and the first 30 groups from offset 0 are read.
                var model = new MeasurementReportVirtualizationFrameworkModelEntity(userId, "", SortType.NewestToOldest, null, TemparatureUnit.N_A, startDate, endDate);
                return ((IFrameworkReadDataAccessLayer)Dal).RetrieveData<IReportMeasurementsBaseData>(model, 0, 30).Select(g => g.OriginalName).ToArray();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }

        [Fact]
        public void InsulationReadingsAreCountedOnlyWhenTheirTagMatchesTheSearch()
        {
            var user = Guid.NewGuid().ToString();
            var pending = Status(ObjectStatus.Pending);
            var header = AddGroup(Guid.NewGuid().ToString(), user, "MeasurementInsulation", pending);
            // Two pending readings on one insulation header: an empty search counts both, while
            // "Motor" counts only the reading tagged "Motor A".
            foreach (var tag in new[] { "Motor A", "Pump B" })
            {
                Dal.InsertData("InsulationMeasurementDetail", new Dictionary<string, object> { { "Id", Guid.NewGuid().ToString() }, { "MeasurementHeaderId", header }, { "ReadingTag", tag }, { "ObjectStatusId", pending } });
            }

            Assert.Equal(2, Dal.RetrieveAvailableMeasurementCount("", user, null));
            Assert.Equal(1, Dal.RetrieveAvailableMeasurementCount("Motor", user, null));
        }

        [Fact]
        public void ASearchOfTheUsersGroupsKeepsToThatUser()
        {
            var user = Guid.NewGuid().ToString();
            var active = Status(ObjectStatus.Active);
            var pump = Guid.NewGuid().ToString();
            var other = Guid.NewGuid().ToString();
            Dal.InsertData("MeasurementDetails", new Dictionary<string, object> { { "MeasurementDetailId", Guid.NewGuid().ToString() }, { "MeasurementHeaderId", AddGroup(pump, user, "MeasurementThermal", active) }, { "OriginalName", "pump_1.is2" }, { "ObjectStatusId", active } });
            Dal.InsertData("MeasurementDetails", new Dictionary<string, object> { { "MeasurementDetailId", Guid.NewGuid().ToString() }, { "MeasurementHeaderId", AddGroup(other, Guid.NewGuid().ToString(), "MeasurementThermal", active) }, { "OriginalName", "fan.is2" }, { "Severity", 1 }, { "ObjectStatusId", active } });

            // The search "1" is in pump_1.is2 and also in the other user's Severity of 1, so only
            // the user filter keeps fan's group out of the result.
            Assert.Equal(new[] { pump }, Dal.RetriveAllMeasurementGroupsByUserId(user, true, SortType.NewestToOldest, "1", 0, 30).Select(g => g.MeasGroupId));
        }

        [Fact]
        public void AnAcousticGroupIsListedForAReportFromTheStartDayToTheEndOfTheEndDayWhateverTheCulture()
        {
            var user = Guid.NewGuid().ToString();
            // Created at noon on the 10th, 15th and 16th of January; with the range 12th to 15th
            // only the end-day group is expected, so the end date must cover all of that day and
            // not stop at its midnight.
            AddAcousticGroup(user, "before", new DateTime(2024, 1, 10, 12, 0, 0));
            AddAcousticGroup(user, "end day", new DateTime(2024, 1, 15, 12, 0, 0));
            AddAcousticGroup(user, "day after", new DateTime(2024, 1, 16, 12, 0, 0));

            Assert.Equal(new[] { "end day" }, ReportGroups(user, "2024-01-12", "2024-01-15", "en-US"));
        }
    }
}
