/*
 * Exercises TemplateParametersParser on its defaults, its field tree and its rule that group names
 * must be unique. Each test instance first saves the two field list files. The constructor then
 * overwrites them with small XML fixtures, and Dispose writes the saved text back. xUnit builds
 * one instance per test, so every test sees fresh fixture files, and every file is restored
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZenmeRex.DevExpressTemplates.Data;
using ZenmeRex.DevExpressTemplates.ParameterParser;
using ZenmeRex.ModelEntities.ReportGeneration;

namespace ZenmeRex.DevExpressTemplates.Tests
{
    /// <summary>
    /// Runs the parser on the shipped comparison field lists and, for its rules, on a fixture
    /// written over the (empty) acoustic and building diagnostic field lists beside the assembly
    /// (in one collection with the system default templates, which read those files).
    /// </summary>
    [Collection("TemplateParams")]
    public class TemplateParametersParserTests : IDisposable
    {
        /// <summary>
        /// The parameter files are located next to the parser's assembly, where the tests expect
        /// the shipped field lists to have been copied.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetDirectoryName(typeof(TemplateParametersParser).Assembly.Location), "DevExpressTemplateParams");

        /// <summary>
        /// Field initializers run before the constructor body, so this captures the shipped
        /// contents before they are overwritten below.
        /// </summary>
        private readonly Dictionary<string, string> _saved = new[] { "BasicAcoustic.txt", "BasicBuildingDiagnostic.txt" }
            .ToDictionary(f => f, f => File.ReadAllText(Path.Combine(Folder, f)));

        private readonly TemplateParametersParser _parser = new TemplateParametersParser();

        public TemplateParametersParserTests()
        {
            // Group G1 has four children whose Checked values are "true", "false", "yes" and
            // absent, which covers each case the parser might read. G2 has one child checked
            // "true".
            File.WriteAllText(Path.Combine(Folder, "BasicAcoustic.txt"),
                "<Parameters><Parameter Name=\"G1\" LanguageId=\"IMAGE_INFO\">" +
                "<A LanguageId=\"TITLE\" Checked=\"true\" VirtualChilds=\"x,y\"/><B LanguageId=\"NOTES\" Checked=\"false\"/>" +
                "<C LanguageId=\"NOTES\" Checked=\"yes\"/><D LanguageId=\"NOTES\"/></Parameter>" +
                "<Parameter Name=\"G2\" LanguageId=\"MARKER_INFO\"><E LanguageId=\"NAME\" Checked=\"true\"/></Parameter></Parameters>");
            // Both groups in this file are named G, which sets up the duplicate-name error.
            File.WriteAllText(Path.Combine(Folder, "BasicBuildingDiagnostic.txt"),
                "<Parameters><Parameter Name=\"G\" LanguageId=\"A\"/><Parameter Name=\"G\" LanguageId=\"B\"/></Parameters>");
        }

        public void Dispose()
        {
            foreach (var file in this._saved)
            {
                // Each saved text is written back under its own file name, whatever the test did
                // to it.
                File.WriteAllText(Path.Combine(Folder, file.Key), file.Value);
            }
        }

        [Fact]
        public void DefaultsOfTheComparisonReportAreItsLayoutParameters()
        {
            var defaults = this._parser.GetDefaultCheckedParameters(ReportType.DevExpress_COMPARISON_REPORT);

            // Group order follows the file: the keys are compared as a sequence, so a reordering
            // fails.
            Assert.Equal(new[] { "ImageInfoParam", "InspectionInfoParam", "MarkerInfoParam", "AssetTrend" }, defaults.Keys);
            Assert.Equal(new[] { "CenterPoint", "HotPoint", "ColdPoint" }, defaults["AssetTrend"]);
        }

        [Fact]
        public void OnlyChildrenCheckedTrueAreDefaults()
        {
            var defaults = this._parser.GetDefaultCheckedParameters(ReportType.DevExpress_BASIC_ACOUSTIC);

            // Only A counts in G1: "false", "yes" and a missing attribute are all left out, so
            // only the exact text "true" marks a default.
            Assert.Equal(new[] { "A" }, defaults["G1"]);
            Assert.Equal(new[] { "E" }, defaults["G2"]);
        }

        /// <summary>
        /// Selecting all four children of G1 gives true, only A gives null (mixed), and none gives
        /// false.
        /// </summary>
        [Theory]
        [InlineData("A,B,C,D", true)]
        [InlineData("A", null)]
        [InlineData("", false)]
        public void GroupIsCheckedOnlyWhenItsChildrenAgree(string selected, bool? expected)
        {
            // Empty entries are removed, so the empty string becomes a selection with no children
            // rather than one blank name.
            var selection = new Dictionary<string, string[]> { { "G1", selected.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) } };

            FieldListInfo group = this._parser.GetFieldListInfos(ReportType.DevExpress_BASIC_ACOUSTIC, selection).Single();

            Assert.Equal(expected, group.IsChecked);
        }

        [Fact]
        public void FieldTreeListsSelectedGroupsWithTheirChildren()
        {
            // "Unknown" names no group in the file and G2 is not selected, so exactly one group,
            // G1, comes back.
            var selection = new Dictionary<string, string[]> { { "G1", new[] { "A" } }, { "Unknown", new string[0] } };

            FieldListInfo group = this._parser.GetFieldListInfos(ReportType.DevExpress_BASIC_ACOUSTIC, selection).Single();

            Assert.Equal("G1", group.FieldName);
            FieldListInfo first = group.SubFieldListInformation[0];
            // The automation id joins the group's LanguageId and the child's: IMAGE_INFO followed
            // by TITLE.
            Assert.Equal("IMAGE_INFOTITLE", first.AutomationId);
            Assert.Equal(new[] { "x", "y" }, first.VirtualChilds);
            // Checked state comes from the selection, not the file: only A is selected, so the
            // other three are false.
            Assert.Equal(new bool?[] { true, false, false, false }, group.SubFieldListInformation.Select(f => f.IsChecked));
        }

        [Fact]
        public void DuplicateGroupNameIsAnError()
        {
            // Two groups named G in one file make the parser throw ArgumentException instead of
            // merging or overwriting them.
            Assert.Throws<ArgumentException>(() => this._parser.GetDefaultCheckedParameters(ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC));
        }
    }
}
