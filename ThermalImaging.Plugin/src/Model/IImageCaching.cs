/*
 * Declares a single hook that refreshes an image cache from an untyped object.
 */
namespace ThermalImaging.Plugin.Model
{
    public interface IImageCaching
    {
        void UpdateImageCache(object o);
    }
}
