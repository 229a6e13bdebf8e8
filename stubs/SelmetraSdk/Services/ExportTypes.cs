// Stand-in for the maker's thermal-image SDK (not served): the parts that the services' export
// of images and movies (033 ExportMeasurement, ExportVideoMeasurement) reads. They carry the
// values they were given; nothing is decoded.
using System;
using System.Drawing;

namespace Selmetra.Thermography.SmartView.Components
{
    /// <summary>Which picture of a fused image is exported.</summary>
    public enum FusionImageType
    {
        InfraRed,
        VisibleLight,
        Composite
    }

    /// <summary>Radiometric data that holds the sensor's pixel temperatures.</summary>
    public partial interface IRSensorBulkData
    {
    }
}

namespace Selmetra.Thermography.IRAccess
{
    /// <summary>A movie the SDK loaded, read frame by frame.</summary>
    public partial interface IRMovieObject
    {
    }

    /// <summary>One frame of a movie's frame map.</summary>
    public partial class FrameMapEntry
    {
    }
}
