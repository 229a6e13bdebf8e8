/*
 * Round-trips each kind of report data through ReportSerializationHelper: the layout, the rendered
 * content, metadata, measurements and unit systems. For measurements it also pins the rules used
 * when the JSON carries no type names. A measurement type is inferred from the keys present, and
 * nested comparison entries are typed as well. A "$type" naming anything outside the allowed types
 * must fail with a "[SECURITY]" message, however deeply that error is wrapped.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraReports.UI;
using Xunit;
using ZenmeRex.DevExpressTemplates.Common;
using ZenmeRex.DevExpressTemplates.DefaultTemplates;
using ZenmeRex.DevExpressTemplates.SerializationHelper;
using ZenmeRex.ModelEntities.DevExpressReports.LeakQ;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;

namespace ZenmeRex.DevExpressTemplates.Tests
{
    public class ReportSerializationHelperTests
    {
        [Fact]
        public void TemplateContentLoadsBackTheLayout()
        {
            // The report is named before saving, so the name read back proves that the layout, not
            // a default, was loaded.
            var layout = ReportSerializationHelper.SerializeTemplateContent(new NewComparisonReport { Name = "ComparisonReport" });

            XtraReport report = ReportSerializationHelper.DeSerializeTemplateContent(layout);

            Assert.Equal("ComparisonReport", report.Name);
            // ImageInfoParam comes back as a multi-value parameter, so its parameter definitions
            // survive the round trip along with the name.
            Assert.True(report.Parameters["ImageInfoParam"].MultiValue);
        }

        [Fact]
        public void ReportContentIsNullWhileTheDocumentIsBeingCreated()
        {
            var report = new XtraReport();
            // While the printing system reports a document still being created, the content
            // serializer gives null instead of partial output.
            report.PrintingSystem.Document.IsCreating = true;
            Assert.Null(ReportSerializationHelper.SerializeReportContent(report));

            // Once CreateDocument has run, the same call yields non-empty content.
            report.CreateDocument();
            Assert.NotEmpty(ReportSerializationHelper.SerializeReportContent(report));
        }

        [Fact]
        public void MetaDataRoundTrips()
        {
            var metaData = new Dictionary<string, string[]> { { "MarkerInfoParam", new[] { "Name", "DeltaT" } } };

            // The metadata is serialized and read straight back; the string array for each key
            // keeps its order.
            var back = ReportSerializationHelper.DeSerializeMetaData(ReportSerializationHelper.SerializeMetaData(metaData));

            Assert.Equal(new[] { "Name", "DeltaT" }, back["MarkerInfoParam"]);
        }

        [Fact]
        public void MeasurementsDataKeepsTheirTypes()
        {
            var data = new ObservableTypedList<IMeasurementData>(new IMeasurementData[]
            {
                new ThermalMeasurementData { MeasurementId = "t", MarkerDetails = new List<IMarkerDetails> { new MarkerDetails { Name = "P1" } } },
                new ElectromechanicalMeasurementData(null) { MeasurementId = "e", Load = "80" }
            });

            var back = ReportSerializationHelper.DeSerializeMeasurementsData(ReportSerializationHelper.SerializeMeasurementsData(data));

            // Concrete types survive both at the top level and inside the thermal entry's
            // MarkerDetails list, where MarkerDetails must not degrade to an interface-only or
            // dictionary value.
            var thermal = Assert.IsType<ThermalMeasurementData>(back[0]);
            Assert.Equal("P1", Assert.IsType<MarkerDetails>(thermal.MarkerDetails[0]).Name);
            Assert.Equal("80", Assert.IsType<ElectromechanicalMeasurementData>(back[1]).Load);
        }

        [Fact]
        public void UnitSystemRoundTrips()
        {
            // Both the enum and a plain numeric property are set, so the round trip covers more
            // than the unit type.
            var unitSystem = new UnitSystem(UnitSystemType.Imperial) { OperatingHoursPerYear = 4000 };

            var back = ReportSerializationHelper.DeSerializeUnitSystems(ReportSerializationHelper.SerializeUnitSystems(unitSystem));

            Assert.Equal(UnitSystemType.Imperial, back.UnitSystemType);
            Assert.Equal(4000, back.OperatingHoursPerYear);
        }

        /// <summary>
        /// Each row gives keys without a "$type" and the type the helper must infer. Load with PI
        /// gives electromechanical, and PI with ComparisonPairId gives insulation rather than
        /// comparison. VisibleLightImage alone gives non-thermal, but adding MarkerDetails gives
        /// thermal. Keys matching no rule, such as Title alone, fall back to thermal.
        /// </summary>
        [Theory]
        [InlineData("{\"InspectionDate\":\"2020-01-01T00:00:00\",\"Load\":\"5\",\"PI\":\"1\"}", typeof(ElectromechanicalMeasurementData))]
        [InlineData("{\"InspectionDate\":\"2020-01-01T00:00:00\",\"Area\":\"Roof\"}", typeof(DiagnosticMeasurementData))]
        [InlineData("{\"InspectionDate\":\"2020-01-01T00:00:00\",\"LeakType\":\"Air\"}", typeof(AcousticMeasurementData))]
        [InlineData("{\"PI\":\"2\",\"ComparisonPairId\":\"p\"}", typeof(InsulationMeasurementData))]
        [InlineData("{\"ComparisonPairId\":\"p\"}", typeof(ComparisonMeasurementData))]
        [InlineData("{\"VisibleLightImage\":null}", typeof(NonThermalMeasurementData))]
        [InlineData("{\"VisibleLightImage\":null,\"MarkerDetails\":[]}", typeof(ThermalMeasurementData))]
        [InlineData("{\"Title\":\"t\"}", typeof(ThermalMeasurementData))]
        public void UntypedMeasurementIsInferredFromItsKeys(string json, Type expected)
        {
            // The single object is wrapped in brackets because the helper reads a JSON array.
            Assert.IsType(expected, ReportSerializationHelper.DeSerializeMeasurementsData("[" + json + "]")[0]);
        }

        [Fact]
        public void UntypedNestedComparisonEntriesAreTypedToo()
        {
            var back = ReportSerializationHelper.DeSerializeMeasurementsData(
                "[{\"ComparisonPairId\":\"p\",\"FirstComparisonMeasurement\":[{\"Title\":\"a\",\"TextNotes\":[{}]}]}]");

            var first = Assert.IsType<ComparisonMeasurementData>(back[0]).FirstComparisonMeasurement[0];
            Assert.IsType<TextNoteData>(Assert.IsType<ElectromechanicalMeasurementData>(first).TextNotes[0]);
        }

        /// <summary>
        /// Rejected names cover a framework type, a generic list, a generic form of an allowed
        /// measurement type, and an allowed type spelled in lower case, so matching is exact and
        /// case-sensitive.
        /// </summary>
        [Theory]
        [InlineData("System.IO.FileInfo, mscorlib")]
        [InlineData("System.Collections.Generic.List`1[[System.String, mscorlib]], mscorlib")]
        [InlineData("ZenmeRex.ModelEntities.Measurements.DevExpressReports.ThermalMeasurementData`1[System.String], ZenmeRex.ModelEntities")]
        [InlineData("zenmerex.modelentities.measurements.devexpressreports.thermalmeasurementdata, ZenmeRex.ModelEntities")]
        public void TypeOutsideTheAllowlistIsRejected(string typeName)
        {
            Exception error = Record.Exception(() => ReportSerializationHelper.DeSerializeMeasurementsData("[{\"$type\":\"" + typeName + "\"}]"));

            // The rejection may be wrapped by the JSON reader, so inner exceptions are unwrapped
            // until an InvalidOperationException or the innermost one is reached.
            while (error?.InnerException != null && !(error is InvalidOperationException))
            {
                error = error.InnerException;
            }

            // If nothing was thrown, error is null and the message is null, so Contains fails and
            // the test does not pass silently.
            Assert.Contains("[SECURITY]", error?.Message);
        }

        [Fact]
        public void SingleUntypedObjectIsNotAList()
        {
            // A lone object where an array is expected must raise a Json.NET exception, not be
            // treated as a one-item list.
            Assert.ThrowsAny<Newtonsoft.Json.JsonException>(() => ReportSerializationHelper.DeSerializeMeasurementsData("{\"Title\":\"t\"}"));
        }
    }
}
