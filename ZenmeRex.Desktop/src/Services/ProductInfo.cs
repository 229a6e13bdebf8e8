/*
 * Exposes the entry assembly's version as text, or null when there is no entry assembly.
 */
using System.Reflection;

namespace ZenmeRex.Desktop.Services
{
    public class ProductInfo : IProductInfo
    {
        public ProductInfo()
        {
            Assembly = System.Reflection.Assembly.GetEntryAssembly()?.GetName()?.Version?.ToString();
        }

        public string Assembly {get;}
    }
}
