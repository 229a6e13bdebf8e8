// Stand-in for the maker's thermal-image SDK (not served): a check box that sits on a tool strip.
using System.Windows.Forms;

namespace Selmetra.Thermography.SmartView.Components
{
    public partial class ToolStripCheckBox : ToolStripControlHost
    {
        public ToolStripCheckBox() : base(new CheckBox())
        {
        }

        public CheckBox CheckBoxControl
        {
            get { return (CheckBox)Control; }
        }

        public bool Checked
        {
            get { return CheckBoxControl.Checked; }
            set { CheckBoxControl.Checked = value; }
        }
    }
}
