// Stand-in for Catel's assembly extensions (not served by the registry): the version text of an
// assembly.
using System.Linq;
using System.Reflection;

namespace Catel.Reflection
{
    public static partial class AssemblyExtensions
    {
        /// <summary>The first separatorCount parts of the assembly version, e.g. "1.2.0" for 3.</summary>
        public static string Version(this Assembly assembly, int separatorCount)
        {
            return string.Join(".", assembly.GetName().Version.ToString().Split('.').Take(separatorCount));
        }
    }
}
