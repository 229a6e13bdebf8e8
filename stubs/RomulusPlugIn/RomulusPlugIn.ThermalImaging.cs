// Stand-in for the maker's USB camera plug-in (a device, not served): the plug-in object the
// thermal tool type holds, naming itself, and the three-state flag its firmware checks keep.
using System;
using Selmetra.Thermography.SmartView.Components;

namespace Selmetra.Thermography.SmartView.RomulusPlugIn
{
    public partial class RomulusPlugIn : ICameraConnection
    {
        public string Name => "Romulus";

        public Version Version => typeof(RomulusPlugIn).Assembly.GetName().Version;
    }

    /// <summary>A bool that may also be unset (Null).</summary>
    public partial struct TriBool
    {
        private readonly bool? _value;

        private TriBool(bool? value)
        {
            _value = value;
        }

        public static TriBool Null => new TriBool(null);

        public bool IsNull => !_value.HasValue;

        public static implicit operator TriBool(bool value) => new TriBool(value);

        public static implicit operator bool(TriBool value) => value._value == true;
    }
}
