// Stand-in for the maker's thermal-image SDK (not served): the PIN entry dialog, camera-family
// lookup and annotation-file helpers of the SmartView components.
using System;
using System.Windows.Forms;
using System.Xml;

namespace Selmetra.Thermography.SmartView.Components
{
    /// <summary>Asks for a PIN of minLength to maxLength digits; OK is enabled only for such a PIN.</summary>
    public partial class PIN_EntryDialog : Form
    {
        private readonly TextBox _pin = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };
        private readonly Button _ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom, Enabled = false };
        private readonly int _minLength;
        private readonly int _maxLength;

        public PIN_EntryDialog(int minLength, int maxLength, string currentPin)
        {
            _minLength = minLength;
            _maxLength = maxLength;
            Width = 260;
            Height = 110;
            _pin.MaxLength = maxLength;
            Controls.Add(_ok);
            Controls.Add(_pin);
            AcceptButton = _ok;
            _pin.TextChanged += (s, e) => _ok.Enabled = IsValidPin(_pin.Text);
            _pin.Text = currentPin ?? string.Empty;
        }

        public string PINValue
        {
            get { return _pin.Text; }
        }

        public bool IsValidPin(string pin)
        {
            if (pin == null || pin.Length < _minLength || pin.Length > _maxLength)
            {
                return false;
            }
            foreach (char c in pin)
            {
                if (!char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public static partial class CameraInformation
    {
        /// <summary>The model part of a serial number: the text before its first '-'.</summary>
        public static string GetCameraFamily(string serialNumber)
        {
            if (string.IsNullOrEmpty(serialNumber))
            {
                return string.Empty;
            }
            int dash = serialNumber.IndexOf('-');
            return dash < 0 ? serialNumber : serialNumber.Substring(0, dash);
        }
    }

    /// <summary>
    /// Annotation files. The stand-in knows only the current syntax: no file is taken as the old
    /// syntax and conversion leaves the text as it is.
    /// </summary>
    public static partial class AnnotationUtils
    {
        public static bool IsOldSchoolFlexCamType(XmlDocument doc)
        {
            return false;
        }

        public static string ConvertOldAnnotationSyntaxToNew(string xml)
        {
            return xml;
        }
    }
}
