// Stand-in for Catel (not served by the registry): argument checks the project's files call.
using System;

namespace Catel
{
    public static partial class Argument
    {
        public static void IsNotNull(string paramName, object paramValue)
        {
            if (paramValue == null)
            {
                throw new ArgumentNullException(paramName);
            }
        }

        public static void IsNotNullOrEmpty(string paramName, string paramValue)
        {
            if (string.IsNullOrEmpty(paramValue))
            {
                throw new ArgumentException("Argument cannot be null or empty", paramName);
            }
        }
    }
}
