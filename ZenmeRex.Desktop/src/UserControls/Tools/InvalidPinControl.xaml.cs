/*
 * WPF user control that, once loaded, closes its hosting window when an InvalidPinDialogViewModel
 * data context raises RequestClose, and shifts that window 50 units right and down. It also
 * exposes icon sizing, help icon visibility and header font size as dependency properties with
 * defaults.
 */
using System.Windows;
using System.Windows.Controls;

using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Language;
using ZenmeRex.Utils;
using GalaSoft.MvvmLight.Ioc;

namespace ZenmeRex.Desktop.UserControls.Tools
{
    /// <summary>
    ///     Interaction logic for InvalidPinControl.xaml
    /// </summary>
    public partial class InvalidPinControl : UserControl
    {
        #region Constructors

        public InvalidPinControl()
        {
            InitializeComponent();

            // Done in Loaded because Window.GetWindow returns null until the control sits in a
            // window's tree; each Loaded adds another subscription and shift.
            Loaded += (s, e) =>
            {
                // Any other or null data context gets no close wiring.
                if (DataContext is InvalidPinDialogViewModel vm)
                {
                    vm.RequestClose += (s2, e2) =>
                    {
                        Window.GetWindow(this)?.Close();
                    };
                }

                // Retrieve the window that's hosting this control
                var windowHost = Window.GetWindow(this);

                if (windowHost != null)
                {
                    // Adjust the Window's properties here
                    windowHost.Top += 50;
                    // Example: Top 100, Left 200 becomes Top 150, Left 250.
                    windowHost.Left += 50;
                }
            };
        }
        #endregion

        #region Dependency Properties
        /// <summary>
        /// The default must match the registered type, so it is 40.0; an int 40 would throw at
        /// registration.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register("IconWidth", typeof(double), typeof(InvalidPinControl), new PropertyMetadata(40.0));

        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register("IconHeight", typeof(double), typeof(InvalidPinControl), new PropertyMetadata(40.0));

        public static readonly DependencyProperty HelpIconVisibilityProperty =
            DependencyProperty.Register("HelpIconVisibility", typeof(Visibility), typeof(InvalidPinControl), new PropertyMetadata(Visibility.Hidden));

        public static readonly DependencyProperty HeaderFontSizeProperty =
            DependencyProperty.Register("HeaderFontSize", typeof(int), typeof(InvalidPinControl), new PropertyMetadata(14));  // Default to 14
               
        /// <summary>
        /// Bindings and XAML call GetValue and SetValue directly, bypassing this wrapper, so it
        /// should hold no extra logic.
        /// </summary>
        public double IconWidth
        {
            get => (double)GetValue(IconWidthProperty);
            set => SetValue(IconWidthProperty, value);
        }

        public double IconHeight
        {
            get => (double)GetValue(IconHeightProperty);
            set => SetValue(IconHeightProperty, value);
        }

        public Visibility HelpIconVisibility
        {
            get => (Visibility)GetValue(HelpIconVisibilityProperty);
            set => SetValue(HelpIconVisibilityProperty, value);
        }

        public int HeaderFontSize
        {
            get { return (int)GetValue(HeaderFontSizeProperty); }
            set { SetValue(HeaderFontSizeProperty, value); }
        }

        #endregion
    }
}
