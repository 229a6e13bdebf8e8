/*
 * Abstract WPF control base that gives derived controls palette, saturation, alarm and
 * temperature-range dependency properties, and keeps LowRange, HighRange and AverageRange
 * consistent. Changing LowRange or HighRange recomputes AverageRange as their midpoint. Changing
 * AverageRange shifts both bounds by the same delta, so the span stays fixed. Two static flags
 * stop each change handler from re-triggering the other; because they are static, every instance
 * of every derived control on the thread shares them.
 */
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using System.Windows;
using System.Windows.Controls;

namespace ThermalImaging.Plugin.Controls
{
    public abstract class BaseTemperatureControl : Control
    {
        #region Member Variables
        /// <summary>
        /// Set by onAverageRangeChanged while it shifts the bounds, so the Low and High handlers
        /// skip recomputing the average; whichever handler finishes the chain clears it.
        /// </summary>
        private static bool _averageChanging = false;
        /// <summary>
        /// Set while a Low or High handler writes AverageRange, which makes onAverageRangeChanged
        /// leave the bounds alone.
        /// </summary>
        private static bool _lowHighChanging = false; // these flags are so we don't infinitely recurse when setting value with Binding.

        // Using a DependencyProperty as the backing store for Palette.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PaletteProperty =
            DependencyProperty.Register("Palette", typeof(ImageSourcePaletteModel), typeof(BaseTemperatureControl), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for Saturation.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SaturationProperty =
            DependencyProperty.Register("Saturation", typeof(Saturation), typeof(BaseTemperatureControl), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for TemperatureAlarm.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TemperatureAlarmProperty =
            DependencyProperty.Register("TemperatureAlarm", typeof(TemperatureAlarm), typeof(BaseTemperatureControl), new PropertyMetadata(null));
        #endregion

        #region Properties
        public ImageSourcePaletteModel Palette
        {
            get => (ImageSourcePaletteModel)GetValue(PaletteProperty);
            set => SetValue(PaletteProperty, value);
        }

        public Saturation Saturation
        {
            get => (Saturation)GetValue(SaturationProperty);
            set => SetValue(SaturationProperty, value);
        }

        public TemperatureAlarm TemperatureAlarm
        {
            get => (TemperatureAlarm)GetValue(TemperatureAlarmProperty);
            set => SetValue(TemperatureAlarmProperty, value);
        }
        #endregion

        #region Dependency Properties
        public static readonly DependencyProperty LowRangeProperty =
            DependencyProperty.Register("LowRange", typeof(double), typeof(BaseTemperatureControl),
            new PropertyMetadata(0d, onLowRangeChanged));


        public double LowRange
        {
            get => (double)GetValue(LowRangeProperty);
            set => SetValue(LowRangeProperty, value);
        }



        /// <summary>
        /// Recomputes the midpoint from the new low value and the current HighRange, unless the
        /// change came from an AverageRange shift. Example: HighRange 30 and LowRange set to 14
        /// give AverageRange (30 + 14) / 2 = 22.
        /// </summary>
        private static void onLowRangeChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (!_averageChanging)
            {
                _lowHighChanging = true;
                BaseTemperatureControl owner = d as BaseTemperatureControl;
                double average = (owner.HighRange + (double)e.NewValue) / 2d;
                // Raises onAverageRangeChanged synchronously; with _lowHighChanging set, that
                // handler only sets _averageChanging, which the next lines clear.
                owner.AverageRange = average;
                _lowHighChanging = false;
                // Needed because the average handler leaves _averageChanging true when it skips
                // the shift; if it stayed set, later Low and High changes would be ignored.
                _averageChanging = false;
            }
        }

        public static readonly DependencyProperty HighRangeProperty =
            DependencyProperty.Register("HighRange", typeof(double), typeof(BaseTemperatureControl),
            new PropertyMetadata(0d, onHighRangeChanged));

        public double HighRange
        {
            get => (double)GetValue(HighRangeProperty);
            set => SetValue(HighRangeProperty, value);
        }



        /// <summary>
        /// Mirror of onLowRangeChanged: with LowRange 10 and a new HighRange of 40, AverageRange
        /// becomes 25.
        /// </summary>
        private static void onHighRangeChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (!_averageChanging)
            {
                _lowHighChanging = true;
                BaseTemperatureControl owner = d as BaseTemperatureControl;
                double average = (owner.LowRange + (double)e.NewValue) / 2d;
                owner.AverageRange = average;
                _lowHighChanging = false;
                _averageChanging = false;
            }
        }

        public static readonly DependencyProperty AlarmLowRangeProperty =
            DependencyProperty.Register("AlarmLowRange", typeof(double), typeof(BaseTemperatureControl),
            new PropertyMetadata(0d));


        public double AlarmLowRange
        {
            get => (double)GetValue(AlarmLowRangeProperty);
            set => SetValue(AlarmLowRangeProperty, value);
        }



        public static readonly DependencyProperty AlarmHighRangeProperty =
            DependencyProperty.Register("AlarmHighRange", typeof(double), typeof(BaseTemperatureControl),
            new PropertyMetadata(0d));


        public double AlarmHighRange
        {
            get => (double)GetValue(AlarmHighRangeProperty);
            set => SetValue(AlarmHighRangeProperty, value);
        }

        public static readonly DependencyProperty TemperatureAlarmRangeProperty =
            DependencyProperty.Register("TemperatureAlarmRange", typeof(TemperatureAlarmRange), typeof(BaseTemperatureControl),
            new PropertyMetadata(null));

        public TemperatureAlarmRange TemperatureAlarmRange
        {
            get => (TemperatureAlarmRange)GetValue(TemperatureAlarmRangeProperty);
            set => SetValue(TemperatureAlarmRangeProperty, value);
        }

        public static readonly DependencyProperty AverageRangeProperty =
            DependencyProperty.Register("AverageRange", typeof(double), typeof(BaseTemperatureControl),
            new PropertyMetadata(0d, onAverageRangeChanged));


        public double AverageRange
        {
            get => (double)GetValue(AverageRangeProperty);
            set => SetValue(AverageRangeProperty, value);
        }

        /// <summary>
        /// Shifts both bounds by the difference between the new and old average, keeping HighRange
        /// minus LowRange constant. Example: Low 10, High 30 and the average moved from 20 to 25
        /// give delta 5, so Low becomes 15 and High 35.
        /// </summary>
        private static void onAverageRangeChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Set before the check so the LowRange and HighRange writes below find it raised and
            // do not recompute the average in turn.
            _averageChanging = true;
            if (e.NewValue != e.OldValue && !_lowHighChanging)
            {
                // Changing the Average moves both High and Low without changing Range.
                double delta = (double)e.NewValue - (double)e.OldValue;
                BaseTemperatureControl owner = d as BaseTemperatureControl;
                // Each += raises a Low or High handler, which returns at once because
                // _averageChanging is still true.
                owner.LowRange += delta;
                owner.HighRange += delta;
                // On the shifting path both flags are cleared here; when the shift is skipped, the
                // calling Low or High handler resets them.
                _lowHighChanging = false;
                _averageChanging = false;
            }
        }

        public static readonly DependencyProperty TempSymbolProperty = 
            DependencyProperty.Register("TempSymbol", typeof(string), typeof(BaseTemperatureControl),
            new PropertyMetadata(null));

        public string TempSymbol
        {
            get => (string)GetValue(TempSymbolProperty);
            set => SetValue(TempSymbolProperty, value);
        }
        #endregion
    }
}
