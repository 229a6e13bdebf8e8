// Stand-in for the maker's thermal-image SDK (not served): the visible-light sensor size the camera
// info was given.
using System.Drawing;

namespace Selmetra.Thermography.IRAccess
{
    public partial class IRCameraInfo_StandIn
    {
        public Size VLSensorSize { get; set; }
    }
}
