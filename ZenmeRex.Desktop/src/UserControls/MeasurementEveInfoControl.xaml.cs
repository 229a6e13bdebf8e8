using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.Desktop.UserControls
{

    /// <summary>
    /// This UserControl is defined to show details of EVE measurement.
    /// </summary>
    public partial class MeasurementEveInfoControl : UserControl
    {
        /// <summary>
        /// Registered with no default metadata, so the command is null until a parent binds or sets
        /// it.
        /// </summary>
        public static readonly DependencyProperty CloseDetailCommandProperty =
               DependencyProperty.Register("CloseDetailCommand", typeof(ICommand),
               typeof(MeasurementEveInfoControl));
        public MeasurementEveInfoControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Close detail command
        /// </summary>
        public ICommand CloseDetailCommand
        {
            get { return (ICommand)GetValue(CloseDetailCommandProperty); }
            set { SetValue(CloseDetailCommandProperty, value); }
        }
    }
}
