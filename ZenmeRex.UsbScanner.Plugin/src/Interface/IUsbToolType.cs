using ZenmeRex.Services.Tools;

namespace ZenmeRex.UsbScanner.Plugin.Interface
{
    /// <summary>
    /// A tool type whose tools come from the shared USB tool scanner.
    /// </summary>
    public interface IUsbToolType : IToolType
    {
    }

    /// <summary>
    /// The tool type of the acoustic imagers.
    /// </summary>
    public interface IAcousticImagerToolType : IUsbToolType
    {
    }
}
