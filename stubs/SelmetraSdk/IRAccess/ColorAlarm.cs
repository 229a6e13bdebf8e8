// Stand-in for the maker's thermal-image SDK (not served): colour alarm settings and the unit
// system of distance readings. Add values at the END.
namespace Selmetra.Thermography.IRAccess
{
    public enum ColorAlarmMode
    {
        None = 0,
        Reference2 = 1
    }

    public enum ColorAlarmRangeSelection
    {
        Off = 0,
        Ref2 = 1
    }

    public enum MeasurementUnitSystem
    {
        Metric = 0,
        Imperial = 1
    }
}
