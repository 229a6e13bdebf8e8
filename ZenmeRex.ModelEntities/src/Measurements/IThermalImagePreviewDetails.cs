/*
 * Keeps a measurement detail's thermal previews as byte arrays, with and without scale for each of
 * Celsius, Fahrenheit and Kelvin, plus the visible light image.
 */
namespace ZenmeRex.ModelEntities.Measurements
{
    public interface IThermalImagePreviewDetails
    {
        string PreviewDetailId { get; set; }

        string MeasurementDetailId { get; set; }

        byte[] CelsiusPreview { get; set; }

        byte[] FahrenheitPreview { get; set; }

        byte[] KelvinPreview { get; set; }

        byte[] CelsiusPreviewWithScale { get; set; }

        byte[] FahrenheitPreviewWithScale { get; set; }

        byte[] KelvinPreviewWithScale { get; set; }

        byte[] VisibleLightImage { get; set; }
    }
}
