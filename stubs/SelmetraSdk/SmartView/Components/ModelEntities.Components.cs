// Stand-in for the maker's SmartView SDK (not served): palette and attribute types of an image and
// the attribute marking marker properties that go to the device.
using System;

namespace Selmetra.Thermography.SmartView.Components
{
    [AttributeUsage(AttributeTargets.Property)]
    public partial class DeviceMarkerAttribute : Attribute
    {
    }

    public partial interface IRImageCommonAttributes
    {
    }

    public partial class PaletteColorScheme
    {
    }

    public enum PaletteSaturationType
    {
        None = 0
    }

    public partial class PointFCollection
    {
    }
}
