// Stand-in for the DevExpress WPF editors (DevExpress not served): the colour picker, a plain
// control; the XAML namespace of the editors.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]

namespace DevExpress.Xpf.Editors
{
    public partial class PopupColorEdit : Control
    {
    }
}
