using System.Drawing;

namespace Selmetra.Thermography.IS2
{
    // The centre point on the IR sensor, from the first centre pixel index the image information
    // stores (row by row over the IR width). The argument selects nothing and is not read.
    internal abstract partial class NemesisImageInfoRoot
    {
        public virtual Point GetCenterpoint(int irSensorSize)
        {
            uint width = GetIRDataWidth();
            uint pixelIndex = GetFirstCenterPointPixelIndex();
            return new Point((int)(pixelIndex % width), (int)(pixelIndex / width));
        }
    }

    internal abstract partial class RomulusImageInfoRoot
    {
        public virtual Point GetCenterpoint(int irSensorSize)
        {
            return GetPointCoordinates(GetFirstCenterPointPixelIndex(), -1);
        }
    }

    /// <summary>The simple image information stores no centre pixel: the centre point is the middle of the sensor.</summary>
    internal partial class IRSimpleImageInfoDataSegment
    {
        public virtual Point GetCenterpoint(int irSensorSize)
        {
            return new Point(GetIRSensorWidth() / 2, GetIRSensorHeight() / 2);
        }
    }
}
