/*
 * Code-behind that only builds the control's XAML-defined visual tree when the control is
 * constructed.
 */
using ZenmeRex.UserControls.CustomControls;
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    public partial class MeasurementEveUserControl : UserControl
    {
        #region Constructors

        public MeasurementEveUserControl()
        {
            // Must run before any named element from the markup is used.
            InitializeComponent();
        }

        #endregion
    }
}
