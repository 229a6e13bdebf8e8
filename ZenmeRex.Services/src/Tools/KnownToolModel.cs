/*
 * Pairs a wireless device with a known tool on a savable model; both are fixed by the constructor,
 * while isConnected can be changed at any time.
 */
namespace ZenmeRex.Services.Tools
{
    using Base.Default;

    public class KnownToolModel : ZenmeRexSavableModelBase
    {
        public KnownToolModel(IWirelessDevice wirelessDevice, IKnownTool knownTool)
        {
            KnownTool = knownTool;
            WirelessDevice = wirelessDevice;
        }

        public IWirelessDevice WirelessDevice { get; private set; }

        public IKnownTool KnownTool { get; private set; }

        public bool isConnected { get; set; }
    }
}
