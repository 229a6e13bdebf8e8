/*
 * Declares an internal class that has no members and no behavior.
 */
namespace Selmetra.Thermography.IS2
{
    internal class FelicsCompressor
    {
    }
}
