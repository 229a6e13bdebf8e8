/*
 * Abstract base that combines BaseToolType behaviour with the IUsbToolType contract for
 * subclasses.
 */
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.UsbScanner.Plugin.Interface;

namespace ZenmeRex.UsbScanner.Plugin.Default
{
    public abstract class BaseUsbToolType : BaseToolType, IUsbToolType
    {
        /// <summary>
        /// Only forwards to the parameterless base constructor.
        /// </summary>
        protected BaseUsbToolType()
            : base()
        {
        }

    }

}
