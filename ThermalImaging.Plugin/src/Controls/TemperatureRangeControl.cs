/*
 * Holds the settings of a temperature range editor as WPF dependency properties, so a theme
 * template and data bindings can read and write them. The class has no behaviour of its own. Its
 * static constructor makes WPF look up a style keyed on this type, and that style's template does
 * all the drawing.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace ThermalImaging.Plugin.Controls
{
    /// <summary>
    /// Only declares properties: the limits, dew point and alarm colour are stored and exposed,
    /// never checked against one another.
    /// </summary>
    public class TemperatureRangeControl : BaseTemperatureControl
    {
        #region [ constructor ]

        /// <summary>
        /// Initializes static members of the <see cref="TemperatureRangeControl"/> class.
        /// </summary>
        static TemperatureRangeControl()
        {
            // Without this override the control would take its base type's default style, and none
            // of the properties below would appear on screen.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TemperatureRangeControl), new FrameworkPropertyMetadata(typeof(TemperatureRangeControl)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemperatureRangeControl"/> class.
        /// </summary>
        public TemperatureRangeControl()
        {
        }

        #endregion

        #region [ dependency properties ]

        /// <summary>
        /// Defaults to false until a binding or setter turns it on.
        /// </summary>
        public static readonly DependencyProperty IsBatchEditSupportedProperty = DependencyProperty.Register("IsBatchEditSupported", typeof(bool), typeof(TemperatureRangeControl), new PropertyMetadata(false));


        /// <summary>
        /// Defaults to 0, as does MaxRange. No coercion callback exists, so nothing stops MinRange
        /// from exceeding MaxRange.
        /// </summary>
        public static readonly DependencyProperty MinRangeProperty = DependencyProperty.Register("MinRange", typeof(double), typeof(TemperatureRangeControl), new PropertyMetadata(default(double)));


        public static readonly DependencyProperty MaxRangeProperty = DependencyProperty.Register("MaxRange", typeof(double), typeof(TemperatureRangeControl), new PropertyMetadata(default(double)));


        /// <summary>
        /// The default Color has alpha 0, so an unset alarm colour is fully transparent.
        /// </summary>
        public static readonly DependencyProperty AlarmColorProperty = DependencyProperty.Register("AlarmColor", typeof(System.Windows.Media.Color), typeof(TemperatureRangeControl), new PropertyMetadata(default(System.Windows.Media.Color)));



        /// <summary>
        /// Defaults to Double.MinValue rather than zero, so an unset limit sits below any real
        /// temperature.
        /// </summary>
        public static readonly DependencyProperty HighRangeLowerLimitProperty = DependencyProperty.Register("HighRangeLowerLimit"
            , typeof(double)
            , typeof(TemperatureRangeControl)
            , new PropertyMetadata(Double.MinValue));

        /// <summary>
        /// Shares the Double.MinValue default, so both limits start at the same most-negative
        /// value.
        /// </summary>
        public static readonly DependencyProperty LowRangeHigherLimitProperty = DependencyProperty.Register("LowRangeHigherLimit"
            , typeof(double)
            , typeof(TemperatureRangeControl)
            , new PropertyMetadata(Double.MinValue));


        /// <summary>
        /// Registered with no change callback, so toggling it redraws only what the template binds
        /// to it.
        /// </summary>
        public static readonly DependencyProperty IsDewPointSelectedProperty = DependencyProperty.Register("IsDewPointSelected", typeof(bool), typeof(TemperatureRangeControl), new PropertyMetadata(false));


        /// <summary>
        /// Defaults to 0 and is stored regardless of IsDewPointSelected.
        /// </summary>
        public static readonly DependencyProperty DewPointValueProperty = DependencyProperty.Register("DewPointValue", typeof(double), typeof(TemperatureRangeControl), new PropertyMetadata(default(double)));

        #endregion

        #region [ public methods ]

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Only defers to the base; no named template parts are fetched here.
            base.OnApplyTemplate();
        }

        #endregion

        #region [ properties ]

        /// <summary>
        /// XAML and bindings call SetValue directly and bypass these wrappers, so logic placed in a
        /// getter or setter would not run for them.
        /// </summary>
        public bool IsBatchEditSupported
        {
            get { return (bool)GetValue(IsBatchEditSupportedProperty); }
            set { SetValue(IsBatchEditSupportedProperty, value); }
        }


        public double MinRange
        {
            get { return (double)GetValue(MinRangeProperty); }
            set { SetValue(MinRangeProperty, value); }
        }



        public double MaxRange
        {
            get { return (double)GetValue(MaxRangeProperty); }
            set { SetValue(MaxRangeProperty, value); }
        }

        public System.Windows.Media.Color AlarmColor
        {
            get { return (System.Windows.Media.Color)GetValue(AlarmColorProperty); }
            set { SetValue(AlarmColorProperty, value); }
        }

        /// <summary>
        /// Backed by HighRangeLowerLimitProperty, so an unset read returns Double.MinValue.
        /// </summary>
        public double HighRangeLowerLimit
        {
            get { return (double)GetValue(HighRangeLowerLimitProperty); }
            set { SetValue(HighRangeLowerLimitProperty, value); }
        }

        public double LowRangeHigherLimit
        {
            get { return (double)GetValue(LowRangeHigherLimitProperty); }
            set { SetValue(LowRangeHigherLimitProperty, value); }
        }


        public bool IsDewPointSelected
        {
            get { return (bool)GetValue(IsDewPointSelectedProperty); }
            set { SetValue(IsDewPointSelectedProperty, value); }
        }


        /// <summary>
        /// Backed by DewPointValueProperty, whose value is stored whatever IsDewPointSelected
        /// holds.
        /// </summary>
        public double DewPointValue
        {
            get { return (double)GetValue(DewPointValueProperty); }
            set { SetValue(DewPointValueProperty, value); }
        }

        #endregion
    }
}
