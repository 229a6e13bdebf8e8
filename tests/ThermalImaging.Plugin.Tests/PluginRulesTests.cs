/*
 * Checks which files and measurements ThermalImagePlugin accepts for opening, editing, renaming,
 * emailing and batch work, using headers that carry only a MeasurementCategory. Extensions match
 * whatever their case. Files ending in .is2 can be edited, while .is3 files can only be opened.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using MeasurementHeader = ZenmeRex.ModelEntities.Measurements.Default.MeasurementHeader;
using MeasurementType = ZenmeRex.ModelEntities.Measurements.Default.MeasurementType;

namespace ThermalImaging.Plugin.Tests
{
    public class PluginRulesTests
    {
        /// <summary>
        /// The five strings are arbitrary; every check below depends only on the category.
        /// </summary>
        static MeasurementType Type(MeasurementCategory category) => new MeasurementType("t", "d", "s", "c", "b") { MeasurementCategory = category };

        /// <summary>
        /// Builds one header per category, in the given order, each with nothing but its type set.
        /// </summary>
        static List<IMeasurementHeader> Headers(params MeasurementCategory[] categories) =>
            categories.Select(c => (IMeasurementHeader)new MeasurementHeader { MeasurementType = Type(c) }).ToList();

        [Fact]
        public void Plugin_takes_thermal_image_files_whatever_the_case_but_edits_only_still_images()
        {
            var plugin = new ThermalImagePlugin();
            // An empty name is refused, like a .jpg.
            Assert.Equal(new[] { true, true, false, false }, new[] { "a.is2", "B.Is3", "c.jpg", "" }.Select(plugin.Supports));
            Assert.Equal(new[] { true, false }, new[] { "a.IS2", "a.is3" }.Select(plugin.SupportsEdit));
            // Two .is2 files pass together with an .is3, while one .is2 with an .is3 fails.
            Assert.True(plugin.SupportsMultipleEdit(new List<string> { "a.is2", "b.IS2", "c.is3" }));
            Assert.False(plugin.SupportsMultipleEdit(new List<string> { "a.is2", "c.is3" }));
        }

        [Fact]
        public void Batch_edit_and_export_take_only_still_infrared_images()
        {
            var plugin = new ThermalImagePlugin();
            var still = Headers(MeasurementCategory.ThermalImage)[0];
            var stream = Headers(MeasurementCategory.Video)[0];
            // With the second argument true, a video is refused, though it is accepted without it.
            Assert.Equal(new[] { true, true, true, false }, new[] { plugin.Supports(still), plugin.Supports(stream), plugin.Supports(still, true), plugin.Supports(stream, true) });
            Assert.True(plugin.SupportsMultipleEdit(Headers(MeasurementCategory.ThermalImage, MeasurementCategory.ThermalImage)));
            // A single still image does not count as a multiple edit.
            Assert.False(plugin.SupportsMultipleEdit(Headers(MeasurementCategory.ThermalImage)));
            // Export refuses a list with a video in it, but unlike edit it accepts a single still
            // image.
            Assert.False(plugin.SupportsMultipleExport(Headers(MeasurementCategory.ThermalImage, MeasurementCategory.Video)));
            Assert.True(plugin.SupportsMultipleExport(Headers(MeasurementCategory.ThermalImage)));
        }

        /// <summary>
        /// Each row gives a category and its expected edit, rename and email answers. Both video
        /// kinds can be edited and renamed but not emailed. Spectra can be renamed and emailed, and
        /// plain images allow none of the three.
        /// </summary>
        [Theory]
        [InlineData(MeasurementCategory.ThermalImage, true, true, true)]
        [InlineData(MeasurementCategory.Video, true, true, false)]
        [InlineData(MeasurementCategory.NonThermalVideo, true, true, false)]
        [InlineData(MeasurementCategory.Spectrum, false, true, true)]
        [InlineData(MeasurementCategory.Image, false, false, false)]
        public void Edit_rename_and_email_follow_the_measurement_kind(MeasurementCategory category, bool edit, bool rename, bool email)
        {
            var plugin = new ThermalImagePlugin();
            Assert.Equal(new[] { edit, rename, email }, new[] { plugin.SupportsEdit(Type(category)), plugin.SupportsRename(Type(category)), plugin.SupportsEmail(Type(category)) });
        }
    }
}
