/*
 * Plain data holder for a coach mark's header, detail text and image path.
 */
namespace ZenmeRex.Desktop.Services.Default
{
    public class AssetCoachMarkInfo : IAssetCoachMarkInfo
    {
        public string CoachMarkHeader { get; set; }

        public string CoachMarkDetail { get; set; }

        public string CoachMarkImagePath { get; set; }
    }
}
