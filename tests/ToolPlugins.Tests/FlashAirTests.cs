/*
 * Runs FlashAirToolType against a CardServer on port 18766 that serves a temporary folder as the
 * card "flashair_cam". It covers the connect event, the listing, downloads, and the disconnect
 * raised once the server stops. The folder is written from path and text pairs before the server
 * starts.
 */
using System;
using System.IO;
using System.Linq;
using FlashAir.Plugin;
using FlashAirCard;
using Xunit;
using ZenmeRex.Services.Tools;

namespace ToolPlugins.Tests
{
    /// <summary>
    /// Downloads go through DownloadFile: DownloadFile_Ex first resets the WPF cursor, which Mono cannot load.
    /// </summary>
    public class FlashAirTests
    {
        /// <summary>The card's port is the one of the FlashAirAddress setting.</summary>
        static CardServer Card(params string[] files) => CardServer.Start(Env.Write(Env.NewFolder(), files), 18766, "flashair_cam");

        [Fact]
        public void ReachableCard_IsAnnounced_ItsImagesListed_AndDownloaded_ThenReportedGone()
        {
            var card = Card(@"DCIM\100__TSB\IMG_0001.JPG", "img1", @"DCIM\100__TSB\FA000001.JPG", "card", @"DCIM\100__TSB\notes.txt", "txt");
            var toolType = new FlashAirToolType();
            ITool tool = null;
            string gone = null;
            toolType.OnToolsConnect += (tools, devices) => tool = tools.Single();
            toolType.OnToolsDisconnect += tools => gone = tools.Single();
            toolType.StartToolScanAndNotify();
            Assert.True(Env.Wait(() => tool != null));
            Assert.Equal("flashair_cam", tool.SerialNumber);

            var files = toolType.GetDirectoryContents(tool).Select(f => f.FileName).ToList();
            // Paths come back rooted and with forward slashes. Of the three files on the card,
            // only IMG_0001.JPG is listed; FA000001.JPG and notes.txt are left out.
            Assert.Equal(new[] { "/DCIM/100__TSB/IMG_0001.JPG" }, files);
            // DownloadFile returns the saved file's path, which is read back to compare the
            // content.
            Assert.Equal("img1", File.ReadAllText(toolType.DownloadFile(tool, files[0], Env.NewFolder())));

            // Stopping the server makes the card unreachable, which the scan reports as a
            // disconnect under the same serial.
            card.Dispose();
            Assert.True(Env.Wait(() => gone != null));
            Assert.Equal("flashair_cam", gone);
            toolType.Unload();
        }

        [Fact]
        public void ListedTime_KeepsItsSeconds_AndAFileTheCardLacks_IsNotDownloaded()
        {
            // The using block stops the server even when an assertion fails.
            using (var card = Card(@"DCIM\100__TSB\IMG_0001.JPG", "img1"))
            {
                // The time has nonzero seconds (56), so a listing that dropped them would compare
                // unequal.
                var taken = new DateTime(2024, 5, 6, 12, 34, 56);
                File.SetLastWriteTime(Path.Combine(card.Folder, "DCIM", "100__TSB", "IMG_0001.JPG"), taken);
                var toolType = new FlashAirToolType();
                ITool tool = null;
                toolType.OnToolsConnect += (tools, devices) => tool = tools.Single();
                toolType.StartToolScanAndNotify();
                Assert.True(Env.Wait(() => tool != null));

                Assert.Equal(taken, toolType.GetDirectoryContents(tool).Single().ModifiedDate);
                // IMG_0002.JPG is not on the card, so DownloadFile returns null instead of a path.
                Assert.Null(toolType.DownloadFile(tool, "/DCIM/100__TSB/IMG_0002.JPG", Env.NewFolder()));
                toolType.Unload();
            }
        }
    }
}
