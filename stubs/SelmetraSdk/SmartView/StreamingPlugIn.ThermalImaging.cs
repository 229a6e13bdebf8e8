// Stand-in for the maker's streaming camera plug-in (a device SDK, not served): the plug-in object
// the streaming tool types hold; it names itself and reaches no camera.
using System;
using Selmetra.Thermography.SmartView.Components;

namespace Selmetra.Thermography.SmartView.StreamingPlugIn
{
    public partial class StreamingPlugIn : ICameraConnection
    {
        public string Name => "Streaming";

        public Version Version => typeof(StreamingPlugIn).Assembly.GetName().Version;
    }
}
