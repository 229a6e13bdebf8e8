/*
 * Live view modes for StartStreaming. ALL, BLENDED and GRAPHICS carry lowercase Description
 * attributes; GUI and FullScreenview carry none.
 */
using System.ComponentModel;

namespace BriviFen.Models
{
    public enum MirrorMode
    {
        [Description("all")]
        ALL,
        [Description("blended")]
        BLENDED,
        [Description("graphics")]
        GRAPHICS,
        GUI,
        FullScreenview
    }
}
