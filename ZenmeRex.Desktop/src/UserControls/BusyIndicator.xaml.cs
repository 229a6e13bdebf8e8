/*
 * A WPF loading overlay that is shown or collapsed through the bindable IsBusy flag and carries a
 * DisplayText caption for its template. Every IsBusy change goes through the static callback,
 * which sets Visibility. The storyboard named WaitStoryboard is started once in the constructor,
 * not on each IsBusy change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// sample code
    ///<uc:BusyIndicator IsBusy="{Binding Path=DataContext.IsBusy}" DisplayText="{Binding Path=DataContext.IsBusyText}"/>
    /// Interaction logic for BusyIndicator.xaml
    /// </summary>
    public partial class BusyIndicator : UserControl
    {
        /// <summary>
        /// Bindings on IsBusy write back to their source unless they set a Mode. The callback runs
        /// only when the value changes, so the default false does not by itself collapse the
        /// control.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty =
               DependencyProperty.Register("IsBusy", typeof(bool), typeof(BusyIndicator), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, propertyChangedCallbac));

        public static readonly DependencyProperty DisplayTextProperty =
               DependencyProperty.Register("DisplayText", typeof(string), typeof(BusyIndicator), new PropertyMetadata(null));

        /// <summary>
        /// InitializeComponent must run first, because FindResource throws when WaitStoryboard is
        /// not yet loaded from the XAML.
        /// </summary>
        public BusyIndicator()
        {
            InitializeComponent();

            // Animation  begin
            ((Storyboard)FindResource("WaitStoryboard")).Begin();
        }


        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }


        private static void propertyChangedCallbac(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null Background is not hit-tested in WPF, while Transparent is. Setting it lets
            // the indicator's area take mouse input, and an explicitly set brush is kept.
            if ((d as BusyIndicator).Background == null)
            {
                (d as BusyIndicator).Background = Brushes.Transparent;
            }
            (d as BusyIndicator).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }

        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }
        }
    }
}
