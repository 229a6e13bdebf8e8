/*
 * Links plot files to a measurement detail: an image and a CSV file, each stored as a separate
 * name string and path string. Dispose holds nothing to release.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementPlot : IAcousticMeasurementPlot
    {
        public string PlotId { get; set; }

        public string AcousticMeasurementDetailId { get; set; }

        public string PrpdImageName { get; set; }

        public string PrpdImagePath { get; set; }

        public string PrpdCsvName { get; set; }

        public string PrpdCsvPath { get; set; }

        public void Dispose()
        {
        }
    }
}
