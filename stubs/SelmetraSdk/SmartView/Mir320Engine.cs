// Stand-in for the maker's thermal-image SDK (not served): the flash kinds of the Mir320 engine.
namespace Selmetra.Thermography.SmartView.GeminiPlugIn.Devices.Mir320Engine
{
    public enum FlashType
    {
        Serial,
        VLCM
    }
}
