/*
 * Builds a display name from the wrapped image-loader plugin's name and version, joined by one
 * space.
 */
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.GeminiPlugIn;

namespace ZenmeRex.OpenAccessWrapper
{
    public class ZenmeRexGeminiPlugin : ZenmeRexBasePlugin
    {
        private IImageLoaderPlugIn _geminiPlugin = new GeminiPlugIn();

        public ZenmeRexGeminiPlugin()
        {
        }

        public override string Name => _geminiPlugin.Name + " " + _geminiPlugin.Version;
    }
}
