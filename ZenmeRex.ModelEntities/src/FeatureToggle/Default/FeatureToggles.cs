/*
 * String keys for three default feature toggles. Being constants, they are compiled into callers.
 */
namespace ZenmeRex.ModelEntities.FeatureToggle.Default
{
    public static class FeatureToggles
    {
        public const string MarkerFeature = "Marker";
        public const string ColorAlarmFeature = "ColorAlarm";
        public const string MeasurementFeature = "Measurement";
    }
}
