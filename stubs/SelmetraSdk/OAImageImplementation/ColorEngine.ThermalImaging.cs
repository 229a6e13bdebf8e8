// Stand-in for the maker's thermal-image SDK (not served): the colour engine a histogram palette
// provider may hold; nothing is rendered.
namespace Selmetra.Thermography.IRAccess.OAImageImplementation
{
    public partial class ColorEngine
    {
    }
}
