/*
 * Tests the enum mapping service's conversions between model enums and stored id strings, plus its
 * licence, unit and analytics-token lookups. The service is created by reflection from the type
 * name the service locator's Default convention would use. The round-trip tests turn each value
 * into an id and back; a theory feeds malformed ids that every mapper must turn into its own
 * fallback value.
 */
using System;
using System.Linq;
using Selmetra.Thermography.IRAccess;
using Xunit;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration;

namespace ZenmeRex.CommonServices.EnumMapping.Tests
{
    public class EnumMappingServiceTests
    {
        // Found the way the service locator's Default convention finds it: "<namespace>.Default.<name without I>".
        private static readonly IEnumMappingService Service = (IEnumMappingService)Activator.CreateInstance(
            typeof(IEnumMappingService).Assembly.GetType(typeof(IEnumMappingService).Namespace + ".Default.EnumMappingService"));

        [Fact]
        public void Object_status_ids_round_trip_and_match_the_stored_text()
        {
            // Covers every declared ObjectStatus, so a new value without a mapping fails here.
            foreach (ObjectStatus status in Enum.GetValues(typeof(ObjectStatus)))
            {
                Assert.Equal(status, Service.GuessObjectStatusFromId(Service.GetObjectStatusIdFromObjectStatus(status)));
                // The Get and Guess ways of making an id from a status must give the same string.
                Assert.Equal(Service.GetObjectStatusIdFromObjectStatus(status), Service.GuessObjectStatusIdFromEnum(status));
            }
            Assert.Equal(ObjectStatus.Deleted, Service.GuessObjectStatusFromId("StatusDeleted"));
            // Lookup by id ignores case: "statusactive" still gives Active.
            Assert.Equal(ObjectStatus.Active, Service.GuessObjectStatusFromId("statusactive"));
        }

        /// <summary>
        /// Null, empty, the bare prefix, the prefix with a digit, a name without the prefix and a
        /// comma-separated pair must all miss.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("Status")]
        [InlineData("Status2")]
        [InlineData("Deleted")]
        [InlineData("StatusActive, Deleted")]
        public void Unknown_ids_give_the_unknown_values(string id)
        {
            // Each mapper has its own fallback: Unknown, Other, Unassigned, white, Unknown and the
            // ReportType default.
            Assert.Equal(ObjectStatus.Unknown, Service.GuessObjectStatusFromId(id));
            Assert.Equal(AssetType.Other, Service.GetAssetTypeFromId(id));
            Assert.Equal(AssetSeverityStatus.Unassigned, Service.GetAssetSeverityStatusFromId(id));
            Assert.Equal(AssetSeverityColor.white, Service.GetAssetSeverityColorFromId(id));
            Assert.Equal(MeasurementCategory.Unknown, Service.GuessMeasurementCategoryFromId(id));
            Assert.Equal(default(ReportType), Service.GetReportTypeFromReportTypeId(id));
        }

        [Fact]
        public void Severity_ids_give_status_and_the_colour_paired_with_it()
        {
            var id = Service.GetAssetSeverityIdFromAssetSeverityStatus(AssetSeverityStatus.Unacceptable);
            Assert.Equal(AssetSeverityStatus.Unacceptable, Service.GetAssetSeverityStatusFromId(id));
            // One id gives both the status and its colour: Unacceptable goes with red.
            Assert.Equal(AssetSeverityColor.red, Service.GetAssetSeverityColorFromId(id));
            var pairs = Service.GetAllAssetStatusWithSeverityId();
            // The pair list holds one entry for each AssetSeverityStatus value, such as Good with
            // green.
            Assert.Equal(Enum.GetValues(typeof(AssetSeverityStatus)).Length, pairs.Count);
            Assert.Contains(Tuple.Create(AssetSeverityStatus.Good, AssetSeverityColor.green), pairs);
        }

        [Fact]
        public void Asset_type_names_and_descriptions_give_the_type_id()
        {
            // Names match in upper case with an underscore or in lower case; an unknown name such
            // as "Teapot" gives the id for Other rather than failing.
            Assert.Equal(AssetType.SteamTrap, Service.GetAssetTypeFromId(Service.RetrieveAssetTypeId("STEAM_TRAP")));
            Assert.Equal(AssetType.Disconnect, Service.GetAssetTypeFromId(Service.RetrieveAssetTypeId("disconnect")));
            Assert.Equal(Service.GetAssetTypeIdFromAssetTypeStatus(AssetType.Other), Service.RetrieveAssetTypeId("Teapot"));
        }

        [Fact]
        public void Report_and_category_ids_round_trip()
        {
            // Enum.GetValues lists one entry per member, so members sharing a value would repeat;
            // Distinct checks each value once.
            foreach (ReportType type in Enum.GetValues(typeof(ReportType)).Cast<ReportType>().Distinct())
            {
                Assert.Equal(type, Service.GetReportTypeFromReportTypeId(Service.GetDefaultReportId(type)));
            }
            var id = Service.GuessMeasurementCategoryIdFromEnum(MeasurementCategory.ThermalImage);
            Assert.Equal(MeasurementCategory.ThermalImage, Service.GuessMeasurementCategoryFromId(id));
            Assert.Equal(DeviceType.AcousticDevice, Service.GuessDeviceTypeFromId(Service.GuessDeviceTypeIdFromEnum(DeviceType.AcousticDevice)));
        }

        /// <summary>
        /// Codes 7, 8 and 10 select Celsius, Fahrenheit and Kelvin; other codes such as 0 and 1
        /// fall back to Celsius.
        /// </summary>
        [Theory]
        [InlineData(7, TemperatureUnit.Celsius)]
        [InlineData(8, TemperatureUnit.Fahrenheit)]
        [InlineData(10, TemperatureUnit.Kelvin)]
        [InlineData(0, TemperatureUnit.Celsius)]
        [InlineData(1, TemperatureUnit.Celsius)]
        public void Metadata_unit_codes_give_the_temperature_unit(int code, TemperatureUnit expected)
        {
            Assert.Equal(expected, Service.GetTemperatureUnitFromMetaData(code));
        }

        [Fact]
        public void Only_the_trial_product_is_a_trial_licence()
        {
            // The trial product id is given in lower case to one call and upper case to the other;
            // a different product id and null both give no licence.
            Assert.Equal("FC Assets - Trial", Service.GetProductLicense("04a8d2e4-48a5-48b4-9213-4b48bf185179"));
            Assert.Equal("trial", Service.GetProductSubscription("04A8D2E4-48A5-48B4-9213-4B48BF185179"));
            Assert.Null(Service.GetProductLicense("56E1E198-7E1D-4545-9A45-7BA7E024984A"));
            Assert.Null(Service.GetProductLicense(null));
            Assert.Contains("GB", Service.GetLicenseAvailableCountries());
        }

        [Fact]
        public void Mixpanel_token_differs_by_flag_and_production_build()
        {
            // Each combination of flag and production build gives its own token, four in all.
            var tokens = new[] { Service.GetMixpanelApiToken(false, "PRODUCTION"), Service.GetMixpanelApiToken(true, "PRODUCTION"),
                Service.GetMixpanelApiToken(false, "DEBUG"), Service.GetMixpanelApiToken(true, null) };
            Assert.Equal(4, tokens.Distinct().Count());
            // A build name other than "PRODUCTION" gives the same token whether it is DEBUG or
            // RELEASE.
            Assert.Equal(Service.GetMixpanelApiToken(false, "DEBUG"), Service.GetMixpanelApiToken(false, "RELEASE"));
        }
    }
}
