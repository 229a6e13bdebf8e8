// Stand-in for Catel's IoC (not served by the registry): resolves a type through the locator an
// object uses, as `this.ResolveType<T>()`.
namespace Catel.IoC
{
    public static partial class ObjectExtensions
    {
        public static T ResolveType<T>(this object obj, object tag = null)
        {
            return obj.GetServiceLocator().ResolveType<T>(tag);
        }
    }
}
