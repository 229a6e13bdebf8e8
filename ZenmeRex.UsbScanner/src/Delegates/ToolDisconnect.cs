using System.Collections.Generic;

namespace ZenmeRex.UsbScanner.Delegates
{
    /// <summary>
    /// The provider reports device ids; the scanner reports the serial numbers of its tools.
    /// </summary>
    public delegate void ToolDisconnect(IList<string> tools);
}
