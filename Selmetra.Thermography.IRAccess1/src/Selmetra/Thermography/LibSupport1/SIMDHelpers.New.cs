namespace Selmetra.Thermography.LibSupport1
{
    internal unsafe partial class SIMDHelpers
    {
        /// <summary>The routines the helpers run; one set, chosen once.</summary>
        internal sealed class SIMDFunctions
        {
            public bool Initialized;
        }

        private static SIMDFunctions simdFunctions;

        private static SIMDFunctions SIMDFunctionsInitialize()
        {
            return new SIMDFunctions { Initialized = true };
        }

        /// <summary>Swaps the two bytes of each of count 16-bit values, in place.</summary>
        public static void PackedShorts_SwapBytes(void* data, int count)
        {
            ushort* p = (ushort*)data;
            for (int i = 0; i < count; i++)
                p[i] = (ushort)((p[i] << 8) | (p[i] >> 8));
        }
    }
}
