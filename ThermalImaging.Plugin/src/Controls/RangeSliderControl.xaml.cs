/*
 * Clamps the two thumbs of a MahApps RangeSlider. Each change event checks the new value: the
 * upper thumb is held at or below UpperLimit and at or above the lower thumb. The lower thumb is
 * either pinned to DewPointValue, when IsDewPointSelected is true, or raised to LowerLimit. The
 * limits and dew-point settings are dependency properties that the handlers read at event time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace ThermalImaging.Plugin.Controls
{
    public class RangeSliderControl : RangeSlider
    {
        /// <summary>
        /// Subscribing in the constructor gives every instance the clamping without any XAML
        /// wiring.
        /// </summary>
        public RangeSliderControl()
        {
            UpperValueChanged += RangeSliderControl_UpperValueChanged;
            LowerValueChanged += RangeSliderControl_LowerValueChanged;
        }

        private void RangeSliderControl_UpperValueChanged(object sender, RangeParameterChangedEventArgs e)
        {
            RangeSliderControl rangeSlider = sender as RangeSliderControl;

            // The upper limit is tested before the lower thumb. With UpperLimit 50 and LowerValue
            // 30, an upper value of 60 becomes 50 and passes the second test. An upper value of 20
            // passes the first test and is raised to 30. Because UpperLimit defaults to 0.0,
            // leaving it unset pulls any positive upper value down to 0.
            if (Convert.ToDouble(rangeSlider.UpperValue) > rangeSlider.UpperLimit)
            {
                rangeSlider.UpperValue = rangeSlider.UpperLimit;
                e.Handled = true;
            }

            if (Convert.ToDouble(rangeSlider.UpperValue) < Convert.ToDouble(rangeSlider.LowerValue))
            {
                rangeSlider.UpperValue = rangeSlider.LowerValue;
                e.Handled = true;
            }
        }

        private void RangeSliderControl_LowerValueChanged(object sender, RangeParameterChangedEventArgs e)
        {
            RangeSliderControl rangeSlider = sender as RangeSliderControl;

            // While the dew point is selected, any move of the lower thumb snaps it back to
            // DewPointValue. LowerLimit is not consulted in that branch, so DewPointValue stays
            // even when it lies below the limit.
            if (IsDewPointSelected)
            {
                rangeSlider.LowerValue = rangeSlider.DewPointValue;
                e.Handled = true;
            }
            else if (Convert.ToDouble(rangeSlider.LowerValue) < rangeSlider.LowerLimit)
            {
                rangeSlider.LowerValue = rangeSlider.LowerLimit;
                e.Handled = true;
            }
        }

        public double LowerLimit
        {
            get
            {
                return (double)GetValue(LowerLimitProperty);
            }
            set
            {
                SetValue(LowerLimitProperty, value);
            }
        }

        public double UpperLimit
        {
            get
            {
                return (double)GetValue(UpperLimitProperty);
            }
            set
            {
                SetValue(UpperLimitProperty, value);
            }
        }

        public bool IsDewPointSelected
        {
            get
            {
                return (bool)base.GetValue(IsDewPointSelectedProperty);
            }
            set
            {
                base.SetValue(IsDewPointSelectedProperty, value);
            }
        }

        public double DewPointValue
        {
            get
            {
                return (double)base.GetValue(DewPointValueProperty);
            }
            set
            {
                base.SetValue(DewPointValueProperty, value);
            }
        }

        /// <summary>
        /// Values are enforced only in the change handlers, so setting a limit or the dew point
        /// does not move thumbs that are already placed until one of them changes.
        /// </summary>
        public static readonly DependencyProperty LowerLimitProperty
            = DependencyProperty.Register(nameof(LowerLimit), typeof(double), typeof(RangeSliderControl), new PropertyMetadata(0.0));

        public static readonly DependencyProperty UpperLimitProperty
            = DependencyProperty.Register(nameof(UpperLimit), typeof(double), typeof(RangeSliderControl), new PropertyMetadata(0.0));

        public static readonly DependencyProperty IsDewPointSelectedProperty
            = DependencyProperty.Register(nameof(IsDewPointSelected), typeof(bool), typeof(RangeSliderControl), new PropertyMetadata(false));

        public static readonly DependencyProperty DewPointValueProperty
            = DependencyProperty.Register(nameof(DewPointValue), typeof(double), typeof(RangeSliderControl), new PropertyMetadata(0.0));


    }
}
