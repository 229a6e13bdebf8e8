/*
 * One plot of a measurement detail, given as the names and paths of a Prpd image and its CSV data.
 */
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementPlot : IDisposable
    {
        string PlotId { get; set; }
        string AcousticMeasurementDetailId { get; set; }
        string PrpdImageName { get; set; }
        string PrpdImagePath { get; set; }
        string PrpdCsvName { get; set; }
        string PrpdCsvPath { get; set; }
    }
}
