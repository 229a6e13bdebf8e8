// Stand-in for Catel's assembly extensions (not served by the registry): the folder an assembly
// was loaded from.
using System.IO;
using System.Reflection;

namespace Catel.Reflection
{
    public static partial class AssemblyExtensions
    {
        public static string GetDirectory(this Assembly assembly)
        {
            return Path.GetDirectoryName(assembly.Location);
        }
    }
}
