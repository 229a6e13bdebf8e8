/*
 * Supplies device plugins: one shared instance per family name, or a fresh list with one of each.
 */
using BriviFen.Models;
using BriviFen.Plugins.Default;
using System.Collections.Generic;

namespace BriviFen.Plugins
{
    static class PluginFactory
    {
        private static readonly Dictionary<string, ISelmetraPlugin<ISelmetraDevice>> DICTIONATY = new Dictionary<string, ISelmetraPlugin<ISelmetraDevice>> { { "Gemini", new GeminiPlugin() }, { "Flash Air", new RomulusPlugin() }, { "Rover", new RoverPlugin() }, { "Unknown", new DefaultPlugin() }, { "Rex", new RexPlugin() } };
        /// <summary>
        /// Each call creates new plugin instances, in the order Gemini, Romulus, Rover, Default,
        /// Rex.
        /// </summary>
        internal static IEnumerable<ISelmetraPlugin<ISelmetraDevice>> GetSupportedPlugin() => new List<ISelmetraPlugin<ISelmetraDevice>> { new GeminiPlugin(), new RomulusPlugin(), new RoverPlugin(), new DefaultPlugin(), new RexPlugin() };

        /// <summary>
        /// Matching is exact and case sensitive; any other name, including null or "rover", gets
        /// the shared DefaultPlugin.
        /// </summary>
        internal static ISelmetraPlugin<ISelmetraDevice> GetPluginByFamily(string family) => ((family != "Gemini" && family != "Flash Air" && family != "Rover" && family != "Rex") ? DICTIONATY["Unknown"] : DICTIONATY[family]);
    }
}
