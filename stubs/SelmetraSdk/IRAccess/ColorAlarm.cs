// Stand-in for the maker's thermal-image SDK (not served): colour alarm settings and the unit
// system of distance readings. Add values at the END.
namespace Selmetra.Thermography.IRAccess
{
    public enum ColorAlarmMode
    {
        None = 0,
        Reference2 = 1,
        Isotherm = 2,
        Color = 3,
        NONE = None,
        Off = None,
        ISOTHERM = Isotherm,
        ColorAlarm = Color,
        PALETTE = Color,
        // The palette bar's converters name the isotherm Iso and the colour alarm Bandpass or
        // WarmCold; the alarms below and above one level are kinds of their own.
        Iso = Isotherm,
        Bandpass = Color,
        WarmCold = Color,
        ALARM_BELOW = 4,
        ALARM_ABOVE = 5,
        eModeIsotherm = Isotherm,
        eModeDewpoint = 6,
        // The cloud sync's dew-point check names the temperature alarm mode this way.
        CAM_TEMPERATURE = 7,
        OutOfRange = 8
    }

    public enum ColorAlarmRangeSelection
    {
        Off = 0,
        Ref2 = 1,
        Above = 2,
        Below = 3,
        Inside = 4,
        Outside = 5,
        DewPoint = 6,
        ColorAlarmAbove = Above,
        AboveAlarmUpperBound = Above,
        AboveRange = Above,
        ColorAlarmBelow = Below,
        BelowAlarmLowerBound = Below,
        BelowRange = Below,
        ColorAlarmInsideRange = Inside,
        BetweenUpperAndLowerBounds = Inside,
        InsideRange = Inside,
        ColorAlarmOutsideRange = Outside,
        OutsideUpperAndLowerBounds = Outside,
        AboveOrBelowRange = Outside,
        ColorAlarmAboveDewPoint = DewPoint,
        AboveAndBelowBounds = DewPoint,
        ALARM_RANGE_NEGATIVE = 7,
        eSelectionDewpoint = DewPoint,
        CAR_DEWPOINT = DewPoint,
        ColorAlarmOff = Off,
        ColorAlarmAboveRange = Above,
        ColorAlarmBelowRange = Below
    }

    public enum MeasurementUnitSystem
    {
        Metric = 0,
        Imperial = 1
    }
}
