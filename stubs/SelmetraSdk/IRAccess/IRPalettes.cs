// Stand-in for the maker's thermal-image SDK (not served): the palette of an infrared image with
// its scale, isotherm and colour-alarm settings. The settings keep what they are given.
using System.Drawing;

namespace Selmetra.Thermography.IRAccess
{
    public enum IR_PALETTE
    {
        IR_PALETTE_DEFAULT = 0,
        IR_PALETTE_GRAYSCALE,
        IR_PALETTE_BLUERED,
        IR_PALETTE_FRUSA,
        IR_PALETTE_HOT_METAL,
        IR_PALETTE_IRON,
        IR_PALETTE_AMBER,
        IR_PALETTE_RAINBOW,
        IR_PALETTE_TEMPERATURE,
        IR_PALETTE_USER_DEFINED,
        // The palette numbers the Romulus movies store.
        IR_PLAT_COLOR_PALETTE_IRON,
        IR_PLAT_COLOR_PALETTE_RAINBOW,
        IR_PLAT_COLOR_PALETTE_RAINBOW_MATTE,
        IR_PLAT_COLOR_PALETTE_HC,
        IR_PLAT_COLOR_PALETTE_GRAYSCALE,
        IR_PLAT_COLOR_PALETTE_COLOR2,
        IR_PLAT_COLOR_PALETTE_IRON2,
        IR_PLAT_COLOR_PALETTE_ARCTIC
    }

    /// <summary>A temperature range of a palette, isotherm or colour alarm: its boundaries (setting one gives the boundary kept) and alarm mode.</summary>
    public partial interface IRTempRange
    {
        double GetLowBoundaryTemp();
        double GetHighBoundaryTemp();
        double SetLowBoundaryTemp(double value);
        double SetHighBoundaryTemp(double value);
        ColorAlarmRangeSelection GetAlarmMode();
        void SetAlarmMode(ColorAlarmRangeSelection mode);
    }

    public partial interface IRTempRange2 : IRTempRange
    {
    }

    /// <summary>Low and high boundary temperatures (Celsius) and the alarm mode applied to them.</summary>
    public partial class IRTemperatureBoundaries : IRTempRange2
    {
        private double _low;
        private double _high;

        public ColorAlarmRangeSelection AlarmMode { get; private set; }

        public double GetLowBoundaryTemp() => _low;
        public double GetHighBoundaryTemp() => _high;
        public double SetLowBoundaryTemp(double value) => _low = value;
        public double SetHighBoundaryTemp(double value) => _high = value;
        public ColorAlarmRangeSelection GetAlarmMode() => AlarmMode;
        public void SetAlarmMode(ColorAlarmRangeSelection mode) => AlarmMode = mode;
    }

    public partial class IRPaletteSettings_StandIn
    {
        public bool AutoscaleMode { get; set; } = true;
        public bool UltraContrastMode { get; set; }
        public IR_PALETTE PaletteScheme { get; set; }
        public bool SaturationColorsEnabled { get; private set; }
        public Color BelowRangeColor { get; private set; }
        public Color AboveRangeColor { get; private set; }
        public IRTempRange TempRange { get; } = new IRTemperatureBoundaries();

        public void EnableSaturationColors(bool enable) => SaturationColorsEnabled = enable;

        /// <summary>The standard saturation colours: black below, white above.</summary>
        public void SelectStdSaturationColors() => SetSaturationColors(Color.Black, Color.White);

        public void SetSaturationColors(Color belowRange, Color aboveRange)
        {
            BelowRangeColor = belowRange;
            AboveRangeColor = aboveRange;
        }
    }

    public partial class IRIsothermSettings_StandIn
    {
        public Color IsothermColor { get; set; } = Color.Red;
        public IRTempRange TempRange { get; } = new IRTemperatureBoundaries();
    }

    public partial class IRColorAlarmSettings_StandIn
    {
        public IRTempRange TempRange { get; } = new IRTemperatureBoundaries();
    }

    public partial class IRPalette_StandIn
    {
        public IRPaletteSettings Settings { get; } = new IRPaletteSettings_StandIn();
        public IRIsothermSettings IsothermSettings { get; } = new IRIsothermSettings_StandIn();
        public IRColorAlarmSettings ColorAlarmSettings { get; } = new IRColorAlarmSettings_StandIn();
        public Selmetra.Thermography.SmartView.Components.PaletteSaturationType SaturationColorType { get; set; }
        public bool IsothermsEnabled { get; private set; }
        public bool ColorAlarmsEnabled { get; private set; }
        /// <summary>The temperature range the palette spans.</summary>
        public TemperatureRange Range { get; set; }

        public bool EnableIsotherms(bool enable) => IsothermsEnabled = enable;
        public bool EnableColorAlarms(bool enable) => ColorAlarmsEnabled = enable;
    }

    /// <summary>Readings of wireless meters attached to an image.</summary>
    public partial interface ISelmetraWirelessMeterData
    {
        SelmetraWirelessDeviceInfo[] GetDeviceInfoList();
        SelmetraWirelessMeterMeasurement[] GetMeasurementList(int frameIndex);
    }

    public partial class SelmetraWirelessDeviceInfo
    {
        public int DeviceNumber { get; set; }
        public string DeviceUserString { get; set; } = string.Empty;
    }

    public partial class SelmetraWirelessMeterMeasurement
    {
        public int DeviceNumber { get; set; }
        public string PrettifiedMeasurementString { get; set; } = string.Empty;
    }
}

namespace Selmetra.Thermography.IRAccess.ProtocolBuffers
{
    /// <summary>The colours of a palette scheme; this stand-in gives a grey ramp for every scheme.</summary>
    public partial class IRPaletteDef
    {
        public PaletteSchemes Scheme { get; private set; }
        public int Size { get; private set; }

        /// <summary>The standard saturation colours: black below the range, white above.</summary>
        public Color StandardSaturationLowColor => Color.Black;
        public Color StandardSaturationHighColor => Color.White;

        /// <summary>The saturation colours in use; the standard ones until set.</summary>
        public Color SaturationLowColor { get; set; } = Color.Black;
        public Color SaturationHighColor { get; set; } = Color.White;

        public static IRPaletteDef GetIRPaletteDefinition(PaletteSchemes scheme, int size)
        {
            return new IRPaletteDef { Scheme = scheme, Size = size };
        }

        /// <summary>Whether a palette scheme has a definition (the scheme numbers the definitions are made for).</summary>
        public static bool IsSupportedPaletteScheme(IR_PALETTE scheme)
        {
            return System.Enum.IsDefined(typeof(PaletteSchemes), (int)scheme);
        }

        /// <summary>The palette drawn as a strip: length entries along, thickness across (-1: as long as the palette).</summary>
        public Bitmap GetPaletteImage(bool vertical, int thickness, int length)
        {
            int count = length > 0 ? length : System.Math.Max(1, Size);
            var bitmap = vertical ? new Bitmap(thickness, count) : new Bitmap(count, thickness);
            for (int i = 0; i < count; i++)
            {
                int level = count == 1 ? 255 : i * 255 / (count - 1);
                var color = Color.FromArgb(level, level, level);
                for (int j = 0; j < thickness; j++)
                {
                    if (vertical)
                    {
                        bitmap.SetPixel(j, count - 1 - i, color);
                    }
                    else
                    {
                        bitmap.SetPixel(i, j, color);
                    }
                }
            }
            return bitmap;
        }
    }
}
