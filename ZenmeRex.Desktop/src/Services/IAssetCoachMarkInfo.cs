/*
 * Holds the header, detail text and image path for one asset coach mark.
 */
using static System.Globalization.CultureInfo;

namespace ZenmeRex.Desktop.Services
{
    public interface IAssetCoachMarkInfo
    {
        string CoachMarkHeader { get; set; }

        string CoachMarkDetail { get; set; }

        string CoachMarkImagePath { get; set; }
    }
}
