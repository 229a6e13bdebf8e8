// Stand-in for the Xceed WPF Toolkit (not served): a content control that scales its content by
// Scale, kept within MinScale and MaxScale; ZoomTo sets the scale.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Zoombox
{
    public partial class Zoombox : ContentControl
    {
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(Zoombox),
            new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnScaleChanged, CoerceScale));
        public static readonly DependencyProperty MinScaleProperty = DependencyProperty.Register("MinScale", typeof(double), typeof(Zoombox), new PropertyMetadata(0.01d));
        public static readonly DependencyProperty MaxScaleProperty = DependencyProperty.Register("MaxScale", typeof(double), typeof(Zoombox), new PropertyMetadata(100d));

        private readonly ScaleTransform _transform = new ScaleTransform(1, 1);

        public Zoombox()
        {
            LayoutTransform = _transform;
        }

        public double Scale { get { return (double)GetValue(ScaleProperty); } set { SetValue(ScaleProperty, value); } }

        public double MinScale { get { return (double)GetValue(MinScaleProperty); } set { SetValue(MinScaleProperty, value); } }
        public double MaxScale { get { return (double)GetValue(MaxScaleProperty); } set { SetValue(MaxScaleProperty, value); } }

        public void ZoomTo(double scale)
        {
            Scale = scale;
        }

        private static object CoerceScale(DependencyObject d, object value)
        {
            var zoombox = (Zoombox)d;
            return System.Math.Max(zoombox.MinScale, System.Math.Min(zoombox.MaxScale, (double)value));
        }

        private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zoombox = (Zoombox)d;
            zoombox._transform.ScaleX = zoombox._transform.ScaleY = (double)e.NewValue;
        }
    }
}
