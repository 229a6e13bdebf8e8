// Stand-in for the DevExpress print preview localizer (DevExpress not served): the English texts
// of the preview's captions.
using System.Collections.Generic;

namespace DevExpress.XtraPrinting.Localization
{
    public enum PreviewStringId
    {
        SaveAs_Caption
    }

    public static partial class PreviewLocalizer
    {
        private static readonly Dictionary<PreviewStringId, string> Texts = new Dictionary<PreviewStringId, string>
        {
            { PreviewStringId.SaveAs_Caption, "Save As" }
        };

        public static string GetString(PreviewStringId id)
        {
            return Texts[id];
        }
    }
}
