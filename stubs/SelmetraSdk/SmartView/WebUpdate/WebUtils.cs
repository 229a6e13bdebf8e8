// Stand-in for the maker's web update helpers (a server, not served): only the address setting is
// read; nothing is downloaded.
using System;

namespace Selmetra.Thermography.SmartView.WebUpdate
{
    public static partial class WebUtils
    {
        /// <summary>The update server address, or null when none is set.</summary>
        public static string UpdateURL { get; private set; }

        /// <summary>Reads the update server address from the SELMETRA_WEB_UPDATE_URL environment setting.</summary>
        public static void ReadURLs()
        {
            UpdateURL = Environment.GetEnvironmentVariable("SELMETRA_WEB_UPDATE_URL");
        }
    }
}
