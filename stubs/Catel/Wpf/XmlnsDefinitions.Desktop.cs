// Stand-in for Catel's XAML namespace (not served): "http://schemas.catelproject.com" maps to the
// stand-in's controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.catelproject.com", "Catel.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.catelproject.com", "Catel.Windows")]
