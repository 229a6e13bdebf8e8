/*
 * Fills the shared SIMD function table once, when the class is first used.
 */
namespace Selmetra.Thermography.LibSupport1 {
    internal partial class SIMDHelpers
    {
        private SIMDHelpers()
        {
        }
        static SIMDHelpers()
        {
            simdFunctions = new SIMDFunctions();
            // The initializer's result replaces the default instance assigned above.
            simdFunctions = SIMDFunctionsInitialize();
        }
    }
}
