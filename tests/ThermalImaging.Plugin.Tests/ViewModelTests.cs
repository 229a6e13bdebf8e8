/*
 * Tests view models of the thermal imaging plug-in directly, without windows. Recording settings
 * are edited in the view model and written back only by SaveCommand; the stop length is set as a
 * DateTime offset from DefaultDateTimeDt and read back in milliseconds. The annotation tests load
 * XML into a new image placed on the shared IsiImageWrapper singleton, disposing it first. The
 * notes test registers fakes in the Catel service locator and records which service methods the
 * view model calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Catel.IoC;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;
using ThermalImaging.Plugin.ViewModels;
using ToolPlugins.Tests;
using Xunit;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.CommonServices.EnumMapping.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Utils;

namespace ThermalImaging.Plugin.Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void Recording_settings_are_kept_on_save_and_left_alone_on_cancel()
        {
            // Save location, file prefix, stop length of 5000 ms and the continuous-recording
            // flag.
            var settings = new RecordingSettings(@"C:\rec", "pre", 5000, false);
            var vm = new RecordingSettingsViewModel(settings) { FilePrefix = "hall", RecordContinuously = true, SaveLocation = @"D:\other" };
            // A pick of 2001 ms past the default time is saved as an AutoStopLength of 2010.
            vm.AutoStopLengthDt = vm.DefaultDateTimeDt.AddMilliseconds(2001);
            vm.SaveCommand.Execute(null);
            Assert.Equal(new object[] { "hall", true, 2010, @"C:\rec" },
                new object[] { settings.FilePrefix, settings.RecordContinuously, settings.AutoStopLength, settings.SaveLocation });

            // The new view model starts from the saved "hall"; cancelling must not write its "x"
            // back.
            var cancelled = new RecordingSettingsViewModel(settings) { FilePrefix = "x" };
            cancelled.CancelCommand.Execute(null);
            Assert.Equal("hall", settings.FilePrefix);
        }

        [Theory]
        [InlineData(1009, 1000)]
        [InlineData(20 * 60 * 1000, 900000)]
        [InlineData(-5000, 1000)]
        [InlineData(1234, 1234)]
        public void Recording_length_is_rounded_and_held_between_one_second_and_fifteen_minutes(int picked, int kept)
        {
            // Worked cases: 1009 ms rounds to 1000, 20 minutes is cut to 900000 (15 minutes),
            // -5000 is raised to 1000, and 1234 is kept.
            var vm = new RecordingSettingsViewModel(new RecordingSettings("d", "p", 1000, false));
            vm.AutoStopLengthDt = vm.DefaultDateTimeDt.AddMilliseconds(picked);
            Assert.Equal(kept, vm.AutoStopLength);
        }

        [Fact]
        public void Annotations_of_the_opened_image_are_listed_and_a_new_category_is_written_back_to_it()
        {
            var image = new OANemesisImage();
            // One "Condition" category holding a checked "Wet" and an unchecked "Dry".
            image.Annotations.Xml = "<annotations><anncat name=\"Condition\" type=\"one\"><it checked=\"True\">Wet</it><it checked=\"False\">Dry</it></anncat></annotations>";
            // Disposing first clears whatever image an earlier test left on the singleton.
            IsiImageWrapper.Instance.Dispose();
            IsiImageWrapper.Instance.IsiImage = image;

            var vm = new AnnotationsViewModel(null, IsiImageWrapper.Instance);
            var condition = Assert.Single(vm.SavedAnnotationCategoryViewModelList);
            Assert.Equal(new[] { "Wet:True", "Dry:False" }, Array.ConvertAll(new[] { 0, 1 }, i => condition.AnnotationList[i].AnnotationName + ":" + condition.AnnotationList[i].IsChecked));

            // Adding is disabled while the template has no category name.
            Assert.False(vm.AddAnnotationCategoryCommand.CanExecute(null));
            vm.AnnotationCategoryViewModelTemplate.CategoryName = "Access";
            vm.AddAnnotationCategoryCommand.Execute(null);
            Assert.True(vm.HasPendingChanges);
            // The new category is written into the image ahead of the existing one, and its first
            // item is checked.
            Assert.Equal(new[] { "Access", "Condition" }, image.Annotations.Categories.ConvertAll(c => c.Name));
            Assert.True(image.Annotations.Categories[1].AnnotationItems.Item(0).IsChecked);
        }

        [Fact]
        public void Unreadable_annotations_give_an_empty_list()
        {
            var image = new OANemesisImage();
            // Truncated XML must give an empty list rather than an exception.
            image.Annotations.Xml = "<annotations><anncat";
            IsiImageWrapper.Instance.Dispose();
            IsiImageWrapper.Instance.IsiImage = image;
            Assert.Empty(new AnnotationsViewModel(null, IsiImageWrapper.Instance).SavedAnnotationCategoryViewModelList);
        }

        [Fact]
        public void Batch_save_window_stays_open_while_saving_and_reports_how_it_ended()
        {
            var vm = new SaveProgressSpinViewModel();
            var closing = new CancelEventArgs();
            // Closing is refused while a save is running.
            vm.SaveProgressSpinView_Closing(null, closing);
            Assert.True(closing.Cancel);

            // After an out-of-memory end, the text shows the matching message and both the
            // progress and completion indicators are hidden.
            vm.OnWorkerCompleted(BatchSaveresult.OutOfMeomory);
            Assert.Equal(new object[] { ZenmeRex.Language.LanguageLookup.GetString("BATCH_OUT_OF_MEMEORY"), false, false }, new object[] { vm.SaveText, vm.IsSaveInProgressVisible, vm.IsSaveCompleteVisible });
            vm.OnWorkerCompleted(BatchSaveresult.Success);
            Assert.True(vm.IsSaveCompleteVisible);
            closing = new CancelEventArgs();
            // After a successful end, closing is allowed again.
            vm.SaveProgressSpinView_Closing(null, closing);
            Assert.False(closing.Cancel);
        }

        [Fact]
        public void Notes_opened_for_a_measurement_category_are_listed_added_and_saved()
        {
            var calls = new List<string>();
            // Only GetDisplayTextNotesByGroup answers, with an empty list; every other call gets
            // null or a default while its name is recorded.
            ServiceLocator.Default.RegisterInstance(Fake<IMeasurementService>.Of((name, args) => { calls.Add(name); return name == "GetDisplayTextNotesByGroup" ? new List<ITextNoteData>() : null; }));
            // Property reads reach the fake as their getter methods, hence "get_CurrentUser".
            ServiceLocator.Default.RegisterInstance(Fake<IApplicationAuthenticationProvider>.Of((name, args) => name == "get_CurrentUser" ? new User { UserId = "u1" } : null));
            ServiceLocator.Default.RegisterInstance<IEnumMappingService>(new EnumMappingService());
            ServiceLocator.Default.RegisterInstance(Fake<IFcServicesFactory>.Of());

            var vm = new NoteViewModel("detail", "group", MeasurementCategory.Thermography) { NewNoteComments = "Loose fuse" };
            vm.AddNoteCommentsCommand.Execute(null);
            vm.SavePendingChangesForTextNotes();

            Assert.Equal("Loose fuse", vm.NotesList.Single().Note);
            // The load at construction and the save are the only service calls, in that order.
            Assert.Equal(new[] { "GetDisplayTextNotesByGroup", "AddOrUpdateTextNotesForMeasurementGroup" }, calls);
        }
    }
}
