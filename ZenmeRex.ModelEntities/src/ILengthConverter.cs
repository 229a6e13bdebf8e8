/*
 * Contract for converting a distance into the settings length unit; the unit text and the value
 * are both updated in place through ref parameters.
 */
namespace ZenmeRex.ModelEntities
{
    public interface ILengthConverter
    {
        void ConvertLength(LengthUnit settingsLengthUnit, ref string distanceToSourceUnit, ref double distanceToSourceValue);
    }
}
