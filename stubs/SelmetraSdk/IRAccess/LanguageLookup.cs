// Stand-in for the maker's thermal-image SDK (not served): its phrase lookup. The SDK's phrase
// tables are not here, so a phrase is its own id.
using System.Globalization;
using System.Threading;

namespace Selmetra.Thermography.IRAccess.Language
{
    public static partial class LanguageLookup
    {
        private static CultureInfo _currentUICulture = CultureInfo.CurrentUICulture;

        public static CultureInfo CurrentUICulture
        {
            get { return _currentUICulture; }
            set { _currentUICulture = value; }
        }

        public static string GetString(string phraseId)
        {
            return phraseId;
        }

        public static void SetCultureForThread(CultureInfo culture, Thread thread)
        {
            thread.CurrentCulture = culture;
            thread.CurrentUICulture = culture;
        }
    }
}
