// Stand-in for the maker's thermal-image SDK (not served): image kinds and the logger contract
// the image loaders take.
using System;

namespace Selmetra.Thermography.IRAccess
{
    public enum ImageTypes
    {
        SMARTVIEW_DEFAULT = 0,
        ItMovie,
        ROMULUS,
        ROMULUSOPENACCESS = 4,
        None = SMARTVIEW_DEFAULT,
        InfraRed = ROMULUSOPENACCESS + 1,
        VisibleLight,
        Fusion,
        Panorama,
        IR = InfraRed,
        VISUAL = VisibleLight,
        AVIThermogram = Panorama + 1,
        WaveThermogram,
        WaveVideoThermogram,
        // Named by the desktop (ZenmeRex.Desktop).
        VISUAL_OR_INFRARED,
        // The image loader's answer when a file is no image it knows.
        InvalidFileType,
        // What the IS2 loader found: a still image or a movie; the image objects report
        // themselves as IRACCESS_IR_IMAGE and ISIS.
        IR_IMAGE_TYPE_UNKNOWN,
        IR_IMAGE_TYPE_STATIC,
        IR_IMAGE_TYPE_MOVIE,
        RefText = IR_IMAGE_TYPE_STATIC,
        IRACCESS_IR_IMAGE,
        ISIS
    }

    public partial interface IDebuggingLogger
    {
        void Log(string message);
    }
}
