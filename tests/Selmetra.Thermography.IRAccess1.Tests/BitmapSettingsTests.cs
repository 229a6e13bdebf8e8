using System;
using System.Drawing;
using Xunit;

namespace Selmetra.Thermography.IRAccess1.Tests
{
    public class BitmapSettingsTests
    {
        [Fact]
        public void BitmapTooLargeToRenderIsRefusedAndTheSettingsKept()
        {
            var settings = new IRBitmapGenerationSettings();
            settings.IRBitmapSize = new Size(640, 480);
            settings.FractionalZoom = 2f;
            Assert.Throws<ArgumentOutOfRangeException>(() => settings.IRBitmapSize = new Size(20000, 480));
            Assert.Throws<ArgumentOutOfRangeException>(() => settings.FractionalZoom = 40f);   // 25600 pixels wide
            Assert.Equal(new Size(640, 480), settings.IRBitmapSize);
            Assert.Equal(2f, settings.FractionalZoom);
        }
    }
}
