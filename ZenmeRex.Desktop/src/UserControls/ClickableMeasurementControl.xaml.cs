/*
 * Tells a single click on a measurement item from a double click and turns each into a command on
 * ParentControl, with DataContext as the parameter. A left button press starts a 500 ms timer. A
 * double click inside that window stops the timer and runs EditDetailCommand. If the timer runs
 * out instead, it runs OpenDetailCommand. Loaded and Unloaded attach and detach the handlers, so a
 * control that has left the tree gets no late tick.
 */
using ZenmeRex.UserControls.CustomControls;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for ClickableMeasurementControl.xaml
    /// </summary>
    public partial class ClickableMeasurementControl : UserControl
    {
        /// <summary>
        /// Registered under the name ParentControl, which is the name bindings use. It is typed
        /// object, so any value is accepted, but only a CommandableUserControl leads to a command.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register
            (
            "ParentControl",
            typeof(object), typeof(ClickableMeasurementControl),
                new PropertyMetadata(null)
            );

        public object ParentControl
        {
            get { return GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        #region Private Variables
        /// <summary>
        /// Elapsed is raised on a pool thread, not the UI thread. 500 ms is how long a second click
        /// has to arrive before the press counts as a single click.
        /// </summary>
        private readonly Timer _clickWaitTimer = new Timer(500);
        #endregion

        #region Constructor
        public ClickableMeasurementControl()
        {
            InitializeComponent();

            Loaded += MeasurementControl_Loaded;
            Unloaded += MeasurementControl_Unloaded;
            MouseLeftButtonDown += MeasurementControl_MouseLeftButtonDown;
            MouseDoubleClick += MeasurementControl_MouseDoubleClick;

            // Registered in the constructor, removed on Unload (the timer is stopped) and
            // registered again on Load.
            _clickWaitTimer.Elapsed += MouseWaitTimer_Tick;
        }
        #endregion

        #region UIEvents
        private void MeasurementControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding leaves exactly one subscription per event, because removing a
            // handler that is not attached does nothing. A control loaded again after Unloaded
            // would otherwise have none or two.
            Unloaded -= MeasurementControl_Unloaded;
            Unloaded += MeasurementControl_Unloaded;
            MouseLeftButtonDown -= MeasurementControl_MouseLeftButtonDown;
            MouseLeftButtonDown += MeasurementControl_MouseLeftButtonDown;
            MouseDoubleClick -= MeasurementControl_MouseDoubleClick;
            MouseDoubleClick += MeasurementControl_MouseDoubleClick;
            _clickWaitTimer.Elapsed -= MouseWaitTimer_Tick;
            _clickWaitTimer.Elapsed += MouseWaitTimer_Tick;
        }

        private void MeasurementControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= MeasurementControl_Unloaded;
            MouseLeftButtonDown -= MeasurementControl_MouseLeftButtonDown;
            MouseDoubleClick -= MeasurementControl_MouseDoubleClick;

            _clickWaitTimer.Elapsed -= MouseWaitTimer_Tick;
            // Stopping drops a pending single click, so it cannot open a detail for an unloaded
            // control.
            _clickWaitTimer.Stop();
        }

        private void MeasurementControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Stopping first keeps the pending tick from also running OpenDetailCommand for the
            // same clicks.
            _clickWaitTimer.Stop();
            (ParentControl as CommandableUserControl)?.EditDetailCommand?.Execute(DataContext);
            e.Handled = true;
        }

        private void MeasurementControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _clickWaitTimer.Start();
        }

        private void MouseWaitTimer_Tick(object sender, EventArgs e)
        {
            _clickWaitTimer.Stop();
            // Invoked on the UI dispatcher because ParentControl and DataContext are dependency
            // properties, which can only be read on that thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() => (ParentControl as CommandableUserControl)?.OpenDetailCommand?.Execute(DataContext));
        }
        #endregion
    }
}
