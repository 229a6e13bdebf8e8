// Stand-in for Catel.MVVM.Converters.IValueConverter (Catel not served): Catel's converter contract,
// which is WPF's IValueConverter, so a converter bound in XAML converts through its Convert.
namespace Catel.MVVM.Converters
{
    public partial interface IValueConverter : System.Windows.Data.IValueConverter
    {
    }
}
