/*
 * Marker readings, all held as strings: name, emissivity, background temperature, minimum,
 * maximum, average, standard deviation and DeltaT.
 */
namespace ZenmeRex.ModelEntities.Measurements
{
    public interface IMarkerDetails
    {
        string Name { get; set; }

        string Emissivity { get; set; }

        string BackgroundTemperarure { get; set; }

        string Minimum { get; set; }

        string Maximum { get; set; }

        string Average { get; set; }

        string StDevation { get; set; }

        string DeltaT { get; set; }
    }
}
