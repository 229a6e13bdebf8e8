namespace ZenmeRex.Desktop.UserControls {
    /// <summary>
    /// MeasurementSelectionControl
    /// </summary>
    public partial class MeasurementSelectionControl : Catel.Windows.Controls.UserControl {

        public MeasurementSelectionControl() {
            InitializeComponent();
        }

        private void SelectedMeasurements_OnPreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e) {
            if (e.Delta > 0) {
                this.UI_ScrollViewer_SelectedMeasurements.LineLeft();
                return;
            }
            if (e.Delta < 0) {
                this.UI_ScrollViewer_SelectedMeasurements.LineRight();
            }
        }
    }
}
