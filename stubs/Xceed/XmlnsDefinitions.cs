// Stand-in for the Xceed WPF toolkit (not served): maps the toolkit's XAML namespace to its types.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
