namespace ZenmeRex.Desktop.Services
{
    /// <summary>
    /// Tells where the product info window is loaded from.
    /// </summary>
    interface  IProductInfo
    {
        /// <summary>
        /// The assembly path of the product info window, which should be launched while clicking the about menu
        /// </summary>
        string Assembly { get; }
    }
}
