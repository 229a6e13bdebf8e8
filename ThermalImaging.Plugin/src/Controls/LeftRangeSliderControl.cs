/*
 * Extends the MahApps RangeSlider with limits that push its thumbs back after they move: the lower
 * value may not rise above a ceiling, and the upper value may not drop below a floor. When
 * IsDewPointSelected is true, DewPointValue serves as both bounds in place of the separate limits.
 * Handlers attached in the constructor apply this clamping after each value change.
 */
using System;
using System.Windows;
using MahApps.Metro.Controls;

namespace ThermalImaging.Plugin.Controls
{
    public class LeftRangeSliderControl : RangeSlider
    {
        /// <summary>
        /// double.MinValue is the "no limit" sentinel: while a limit still equals it, the matching
        /// handler does nothing, even when a dew point is selected.
        /// </summary>
        public static readonly DependencyProperty UpperValueLowerLimitProperty = DependencyProperty.Register("UpperValueLowerLimit", typeof(double), typeof(LeftRangeSliderControl), new PropertyMetadata(double.MinValue));

        public static readonly DependencyProperty LowerValueUpperLimitProperty = DependencyProperty.Register("LowerValueUpperLimit", typeof(double), typeof(LeftRangeSliderControl), new PropertyMetadata(double.MinValue));

        /// <summary>
        /// The default metadata uses the bool and double type defaults, so the getters can
        /// read these properties before they are set.
        /// </summary>
        public static readonly DependencyProperty IsDewPointSelectedProperty = DependencyProperty.Register("IsDewPointSelected", typeof(bool), typeof(LeftRangeSliderControl), new PropertyMetadata(false));

        public static readonly DependencyProperty DewPointValueProperty = DependencyProperty.Register("DewPointValue", typeof(double), typeof(LeftRangeSliderControl), new PropertyMetadata(default(double)));

        /// <summary>
        /// Subscribes to its own value-change events so that each move is checked right after it
        /// happens.
        /// </summary>
        public LeftRangeSliderControl()
        {
            this.UpperValueChanged += new RangeParameterChangedEventHandler(this.LeftRangeSlider_UpperValueChanged);
            this.LowerValueChanged += new RangeParameterChangedEventHandler(this.LeftRangeSlider_LowerValueChanged);
        }

        private void LeftRangeSlider_LowerValueChanged(object sender, RangeParameterChangedEventArgs e)
        {
            LeftRangeSliderControl leftRangeSliderControl = sender as LeftRangeSliderControl;
            if (leftRangeSliderControl.LowerValueUpperLimit != double.MinValue)
            {
                if(this.IsDewPointSelected)
                {
                    // Example: with a dew point of 12, moving the lower thumb to 15 sets
                    // LowerValue back to 12 and marks the event handled, while a value of 10 is
                    // left alone.
                    if (Convert.ToDouble(leftRangeSliderControl.LowerValue) > leftRangeSliderControl.DewPointValue)
                    {
                        leftRangeSliderControl.LowerValue = leftRangeSliderControl.DewPointValue;
                        e.Handled = true;
                    }
                }
                else if (Convert.ToDouble(leftRangeSliderControl.LowerValue) > leftRangeSliderControl.LowerValueUpperLimit)
                {
                    // Without a dew point the ceiling applies instead: with a limit of 20, a lower
                    // value of 25 becomes 20.
                    leftRangeSliderControl.LowerValue = leftRangeSliderControl.LowerValueUpperLimit;
                    e.Handled = true;
                }
            }
        }

        private void LeftRangeSlider_UpperValueChanged(object sender, RangeParameterChangedEventArgs e)
        {
            LeftRangeSliderControl leftRangeSliderControl = sender as LeftRangeSliderControl;
            // Mirrors the lower handler: the upper value is raised back to the dew point, or to
            // UpperValueLowerLimit, whenever it falls below it.
            if (leftRangeSliderControl.UpperValueLowerLimit != double.MinValue)
            {
                if(this.IsDewPointSelected)
                {
                    if (Convert.ToDouble(leftRangeSliderControl.UpperValue) < leftRangeSliderControl.DewPointValue)
                    {
                        leftRangeSliderControl.UpperValue = leftRangeSliderControl.DewPointValue;
                        e.Handled = true;
                    }
                }
                else if (Convert.ToDouble(leftRangeSliderControl.UpperValue) < leftRangeSliderControl.UpperValueLowerLimit)
                {
                    // Example: with a floor of 30, an upper value of 26 is raised to 30 and the
                    // event is marked handled.
                    leftRangeSliderControl.UpperValue = leftRangeSliderControl.UpperValueLowerLimit;
                    e.Handled = true;
                }
            }
        }

        public double UpperValueLowerLimit
        {
            get
            {
                return (double)base.GetValue(LeftRangeSliderControl.UpperValueLowerLimitProperty);
            }
            set
            {
                base.SetValue(LeftRangeSliderControl.UpperValueLowerLimitProperty, value);
            }
        }

        public double LowerValueUpperLimit
        {
            get
            {
                return (double)base.GetValue(LeftRangeSliderControl.LowerValueUpperLimitProperty);
            }
            set
            {
                base.SetValue(LeftRangeSliderControl.LowerValueUpperLimitProperty, value);
            }
        }

        public bool IsDewPointSelected
        {
            get
            {
                return (bool)base.GetValue(LeftRangeSliderControl.IsDewPointSelectedProperty);
            }
            set
            {
                base.SetValue(LeftRangeSliderControl.IsDewPointSelectedProperty, value);
            }
        }

        public double DewPointValue
        {
            get
            {
                return (double)base.GetValue(LeftRangeSliderControl.DewPointValueProperty);
            }
            set
            {
                base.SetValue(LeftRangeSliderControl.DewPointValueProperty, value);
            }
        }
    }
}
