using System.Windows;

namespace ThermalImaging.Plugin.Controls
{
    /// <summary>
    /// Colour scale control exposing the scale's minimum and maximum temperatures for its template.
    /// </summary>
    public class TemperatureScaleControl : BaseTemperatureControl
    {
        #region [ constructor ]

        /// <summary>
        /// Initializes static members of the <see cref="TemperatureScaleControl"/> class.
        /// </summary>
        static TemperatureScaleControl()
        {
            // Lets the control find its template by its own type instead of the base class's
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TemperatureScaleControl), new FrameworkPropertyMetadata(typeof(TemperatureScaleControl)));
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="TemperatureScaleControl"/> class.
        /// </summary>
        public TemperatureScaleControl()
        {

        }

        #endregion

        #region [ dependency properties ]

        /// <summary>
        /// Defaults to 0 so an unbound scale reads 0 to 0 rather than an undefined range.
        /// </summary>
        public static readonly DependencyProperty MinTemperatureProperty = DependencyProperty.Register("MinTemperature", typeof(double), typeof(TemperatureScaleControl), new PropertyMetadata(0d));

        /// <summary>
        /// Defaults to 0 like MinTemperature; the control never checks that it stays at or above
        /// the minimum.
        /// </summary>
        public static readonly DependencyProperty MaxTemperatureProperty = DependencyProperty.Register("MaxTemperature", typeof(double), typeof(TemperatureScaleControl), new PropertyMetadata(0d));

        #endregion

        #region [ public methods ]

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        #endregion

        #region [ properties ]

        public double MinTemperature
        {
            get { return (double)GetValue(MinTemperatureProperty); }
            set { SetValue(MinTemperatureProperty, value); }
        }


        public double MaxTemperature
        {
            get { return (double)GetValue(MaxTemperatureProperty); }
            set { SetValue(MaxTemperatureProperty, value); }
        }

        #endregion
    }
}
