using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>
    /// Colour-alarm settings exposed to callers. It reads and writes the palette's colour-alarm
    /// setup directly and repaints only while alarms are enabled.
    /// </summary>
    class IRColorAlarmSettingsImpl : IRColorAlarmSettings2
	{
        private IRPaletteObject _palette;
        private IIRColorAlarmScaleSetup _temperatureAlarmSettings;

        public IRColorAlarmSettingsImpl(IRPaletteObject palette)
        {
            _palette = palette;
            _temperatureAlarmSettings = palette.GetInternalColorAlarmSettings();
        }

        /// <summary>
        ///	Returns IRTempRange object for setting the user temperature range for this palette.
        ///	@returns <b>IRTempRange</b> object for this palette.
        /// </summary>
        public virtual IRTempRange TempRange
        {
            get
            {
                ColorAlarmTempRange backVal = _palette.GetColorAlarmTempRange();
                GC.KeepAlive(this);
                return backVal;
            }
        }

        /// <summary>
        ///	Returns IRPalette object.
        ///	@returns <b>IRPalette</b> object for this color alarm.
        /// </summary>
        public virtual IRPalette Palette
        {
            get
            {
                return _palette;
            }
        }


        /// <summary>
        ///	Returns whether or not Color alarm temperature color is the same color as Isotherm Mode Colom
        ///	@returns <b>Bool</b> true if the color alarm temperautre color is the same as the the color 
        ///	set for the palette's isotherm mode.
        /// </summary>
        public virtual bool IsothermMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool backVal = _temperatureAlarmSettings.IsIsothermModeEnabled();
                GC.KeepAlive(this);
                return backVal;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // Repaints only on a real change, and only while alarms are shown.
                if (_temperatureAlarmSettings.IsIsothermModeEnabled() != value)
                {
                    _temperatureAlarmSettings.EnableIsothermMode(value);

                    // Invalidate object.
                    if (_palette.IsColorAlarmsEnabled)
                    {
                        _palette.Invalidate();
                    }
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        ///	gets or sets the Temperature color of the isotherm mode color
        ///	@returns <b>Color</b> Isotherm mode color to display temperatures with.
        /// </summary>
        public virtual Color IsothermModeColor
        {
            get
            {
                // The getter takes the colour including its alpha byte, which Color.FromArgb
                // needs.
                Color backVal = Color.FromArgb((int)_temperatureAlarmSettings.GetIsothermModeColor(true));
                GC.KeepAlive(this);
                return backVal;
            }

            set
            {
                var argbVal = (uint)value.ToArgb();
                bool isothermMode = _temperatureAlarmSettings.IsIsothermModeEnabled();
                bool updateColor;

                // A colour that is not fully opaque turns isotherm mode off and is always stored.
                if ((argbVal & 0xFF000000u) != 0xFF000000u && isothermMode)
                {
                    _temperatureAlarmSettings.EnableIsothermMode(false);
                    updateColor = true;
                }
                else
                {
                    // Otherwise the new colour is stored only when its RGB part differs; the alpha
                    // byte is masked off before comparing.
                    updateColor = (argbVal & 0x00FFFFFFu) != _temperatureAlarmSettings.GetIsothermModeColor(false);
                }

                if (updateColor)
                {
                    _temperatureAlarmSettings.SetIsothermModeColor(argbVal);

                    // Invalidate object.
                    if (_palette.IsColorAlarmsEnabled)
                    {
                        _palette.Invalidate();
                    }
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Gets or sets either ColorAlarmRangeSelection or ColorAlarmOff to set/return the color alarm range selection mode.
        /// </summary>
        public virtual ColorAlarmRangeSelection AlarmRange
        {
            get
            {
                // The getter returns "inside range" whatever the current settings, and the setter
                // stores nothing.
                return ColorAlarmRangeSelection.ColorAlarmInsideRange;
            }
            set
            {
            }
        }
    }
}
