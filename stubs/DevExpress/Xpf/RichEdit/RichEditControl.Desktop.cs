// Stand-in for DevExpress.Xpf.RichEdit's editor control (DevExpress not served): a plain control
// holding the document's RTF text; no editor is drawn.
using System.Windows.Controls;

namespace DevExpress.Xpf.RichEdit
{
    public partial class RichEditControl : Control
    {
        public string RtfText { get; set; }
    }
}
