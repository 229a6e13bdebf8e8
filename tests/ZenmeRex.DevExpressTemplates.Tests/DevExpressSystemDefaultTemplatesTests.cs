/*
 * Checks that the system default templates are built from the shipped files, that an empty typed
 * list still reports columns, and that a field key maps to its label. The first test reads the
 * same template parameter files that the parser tests overwrite. It therefore shares their test
 * collection, which xUnit runs one test at a time.
 */
using System.ComponentModel;
using System.Linq;
using Catel.IoC;
using Xunit;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.CommonServices.EnumMapping.Default;
using ZenmeRex.DevExpressTemplates.Common;
using ZenmeRex.DevExpressTemplates.Data;
using ZenmeRex.DevExpressTemplates.SerializationHelper;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.ModelEntities.ReportGeneration;

namespace ZenmeRex.DevExpressTemplates.Tests
{
    /// <summary>
    /// This collection is shared with TemplateParametersParserTests, so this test never reads the
    /// field list files while that class has them rewritten.
    /// </summary>
    [Collection("TemplateParams")]
    public class DevExpressSystemDefaultTemplatesTests
    {
        [Fact]
        public void EverySystemDefaultTemplateIsBuiltWithItsNameVersionAndFieldLists()
        {
            // The mapping service is registered before any template is built. An existing
            // registration is left in place, so running this test again does not conflict.
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<IEnumMappingService, EnumMappingService>();
            var templates = new DevExpressSystemDefaultTemplates();

            var all = templates.GetAllSystemDefaultTemplates();

            // Names must come back in the same order as the values of DevExpressTemplateNames, not
            // merely as the same set.
            Assert.Equal(templates.DevExpressTemplateNames.Values, all.Select(t => t.Name));
            var comparison = all.Single(t => t.ReportType == ReportType.DevExpress_COMPARISON_REPORT);
            Assert.Equal("0.0.14", comparison.Version.ToString());
            Assert.Equal("ComparisonReport", ReportSerializationHelper.DeSerializeTemplateContent(comparison.TemplateContent).Name);
            // The three AssetTrend defaults match the CenterPoint, HotPoint and ColdPoint entries
            // that the parser tests read for the comparison report.
            Assert.Equal(3, ReportSerializationHelper.DeSerializeMetaData(comparison.MetaData)["AssetTrend"].Length);
        }

        [Fact]
        public void EmptyListReportsColumnsOfItsItemTypeAndItsBaseInterfaces()
        {
            // The list holds no items, so its columns can only come from ItemType, which is set to
            // the thermal interface.
            ITypedList list = new ObservableTypedList<IMeasurementData>(new IMeasurementData[0]) { ItemType = typeof(IThermalMeasurementData) };

            var names = list.GetItemProperties(null).Cast<PropertyDescriptor>().Select(p => p.Name).ToList();

            // MeasurementId and Transmission must both appear, so properties come from the item
            // type together with the interfaces it extends.
            Assert.Contains("MeasurementId", names);
            Assert.Contains("Transmission", names);
        }

        [Fact]
        public void FieldKeyMapsToItsLocalizedLabel()
        {
            // The lookup is case-sensitive: "Camera" gives the localized CAMERAA text, while
            // "camera" matches no key and gives an empty string.
            Assert.Equal(Language.LanguageLookup.GetString("CAMERAA"), DevExpressTemplateHelper.GetDescriptionStringBasedOnKeyString("Camera"));
            Assert.Equal(string.Empty, DevExpressTemplateHelper.GetDescriptionStringBasedOnKeyString("camera"));
        }
    }
}
