using System;
using System.Drawing;

namespace Selmetra.Thermography.IRAccess
{
    /// <summary>
    /// The processor family of the camera that wrote a file. It decides the layout and the byte
    /// order of the file's records.
    /// </summary>
    public enum TI_FAMILY
    {
        TI_FAMILY_UNKNOWN = 0,
        TI_FAMILY_DM320 = 1,
        /// <summary>Writes its text and marker records big-endian.</summary>
        TI_FAMILY_DM642 = 2,
        /// <summary>The Nemesis cameras.</summary>
        TI_FAMILY_OMAP = 3,
        /// <summary>The Pritara cameras.</summary>
        IR3700 = 4,
        Romulus = 5,
        TI_ANTARES_FAMILY = 6,
        /// <summary>The Gladiator cameras.</summary>
        TI_OMAPL138 = 7
    }
}
