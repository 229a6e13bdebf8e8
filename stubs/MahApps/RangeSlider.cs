// Stand-in for MahApps.Metro (not served): a range control with a lower and an upper value; a
// change of either raises LowerValueChanged / UpperValueChanged.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace MahApps.Metro.Controls
{
    public delegate void RangeParameterChangedEventHandler(object sender, RangeParameterChangedEventArgs e);

    public partial class RangeParameterChangedEventArgs : RoutedEventArgs
    {
    }

    public partial class RangeSlider : RangeBase
    {
        /// <summary>
        /// Neither value is coerced here, so LowerValue may exceed UpperValue; MahApps keeps
        /// LowerValue within Minimum and UpperValue.
        /// </summary>
        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register("LowerValue", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnLowerValueChanged));
        public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register("UpperValue", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnUpperValueChanged));

        public event RangeParameterChangedEventHandler LowerValueChanged;
        public event RangeParameterChangedEventHandler UpperValueChanged;

        public double LowerValue { get { return (double)GetValue(LowerValueProperty); } set { SetValue(LowerValueProperty, value); } }

        public double UpperValue { get { return (double)GetValue(UpperValueProperty); } set { SetValue(UpperValueProperty, value); } }

        private static void OnLowerValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (RangeSlider)d;
            // The event args carry no old or new value, unlike MahApps, whose args report both.
            slider.LowerValueChanged?.Invoke(slider, new RangeParameterChangedEventArgs());
        }

        private static void OnUpperValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (RangeSlider)d;
            slider.UpperValueChanged?.Invoke(slider, new RangeParameterChangedEventArgs());
        }
    }
}
