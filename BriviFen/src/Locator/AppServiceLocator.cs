using BriviFen.Base;

namespace BriviFen.Locator
{
    /// <summary>
    /// Process-wide locator the kit's classes resolve from; SelmetraDeviceScanner sets it when it is
    /// created.
    /// </summary>
    public static class AppServiceLocator
    {
        public static IServiceLocator ServiceLocator { get; set; }
    }
}
