// Stand-in for DevExpress.Data.Utils (DevExpress not served): the typed GetService extension.
using System;

namespace DevExpress.Data.Utils
{
    public static partial class ServiceProviderExtensions
    {
        public static T GetService<T>(this IServiceProvider provider) where T : class
        {
            return provider.GetService(typeof(T)) as T;
        }
    }
}
