/*
 * Hands out colors and default names for new markers from process-wide static state. A 16-color
 * palette is paired with a use count per color. NextColor only inspects the counts, while
 * UseNextColor also increments the chosen one, so repeated UseNextColor calls cycle through the
 * palette. UseNextFreeName builds names from a localized prefix and a counter that only grows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using ZenmeRex.Language;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers
{
    public static class MarkerManager
    {
        public static readonly ReadOnlyCollection<Color> MarkerPalette;
        /// <summary>
        /// Use count per palette color; every count starts at 0 and only UseNextColor increases
        /// one.
        /// </summary>
        private static IDictionary<Color, int> _usedColors;
        /// <summary>
        /// Never reset, so name numbering continues across calls and across marker sets.
        /// </summary>
        private static int _usedMarkers;

        static MarkerManager()
        {
            // note: the devices dont handle the alpha channel correctly at this time.
           MarkerPalette = new ReadOnlyCollection<Color>(new List<Color>()
            {
                Color.FromRgb(0x99,0x00,0xFF),
                Color.FromRgb(0x00,0xFF,0xFF),
                Color.FromRgb(0xFF,0x00,0xFF),
                Color.FromRgb(0x00,0x00,0xFF),
                Color.FromRgb(0xFF,0xFF,0x00),
                Color.FromRgb(0x00,0xFF,0x00),
                Color.FromRgb(0xFF,0x00,0x00),
                Color.FromRgb(0x66,0x2D,0x91),
                Color.FromRgb(0x00,0x80,0x81),
                Color.FromRgb(0x81,0x00,0x82),
                Color.FromRgb(0x00,0x00,0x82),
                Color.FromRgb(0x80,0x81,0x00),
                Color.FromRgb(0x00,0x81,0x00),
                Color.FromRgb(0x82,0x00,0x00),
                Color.FromRgb(0x00,0x00,0x00),
                Color.FromRgb(0xC0,0xC0,0xC0)
            });

            _usedColors = new Dictionary<Color, int>(MarkerPalette.Count);
            foreach (Color color in MarkerPalette)
            {
                _usedColors.Add(color, 0);
            }
        }

        public static Color UseNextColor()
        {
            Color nextColor = NextColor();
            _usedColors[nextColor] += 1;
            return nextColor;
        }

        public static Color NextColor()
        {
            KeyValuePair<Color, int> initialValue = _usedColors.First();
            // Picks the first entry whose count is below the first entry's count. Example: counts
            // 1,1,0,… give the third color. When all counts are equal, the first color is
            // returned, which starts the next round.
            if (_usedColors.All(x => x.Value == initialValue.Value))
            {
                return initialValue.Key;    
            }
            return _usedColors.First(x => x.Value < initialValue.Value).Key;
        }

        public static string UseNextFreeName(IEnumerable<Marker> markers)
        {
            var names = markers.Select(x => x.Name);
            string name = string.Empty;
            do
            {
                // The counter is incremented before each try, and names re-queries markers on each
                // loop, so taken names are skipped. With the counter at 0 and a marker already
                // named prefix+1, the result is prefix+2.
                name = LanguageLookup.GetString("MARKERSTEXT") + ++_usedMarkers;
            } while (names.Contains(name));
            return name;
        }
    }
}
