/*
 * Stores one thermal image's details for a measurement detail, keeping marker and image info as
 * separate strings per temperature unit, plus annotations and secondary readings.
 */
namespace ZenmeRex.ModelEntities.Measurements
{
    public interface IThermalImageDetails
    {
        string ImageDetailId { get; set; }

        string MeasurementDetailId { get; set; }

        string Annotations { get; set; }

        string CelsiusMarkerDetails { get; set; }

        string FahrenheitMarkerDetails { get; set; }

        string KelvinMarkerDetails { get; set; }

        string CelsiusImageInfoDetails { get; set; }

        string FahrenheitImageInfoDetails { get; set; }

        string KelvinImageInfoDetails { get; set; }

        string SecondaryReadings { get; set; }
    }
}
