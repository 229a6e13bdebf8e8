using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.ModelEntities.Measurements;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.ExportMeasurement
{
    /// <summary>
    /// Export operations for still images, temperature data and data tables.
    /// </summary>
    public interface IExportMeasurement
    {
        /// <summary>
        /// Exports the image in to a temporary location and backup the backup the image and its markers to image 
        /// </summary>
        /// <param name="images"></param>
        /// <param name="exportFolder"></param>
        /// <param name="extension"></param>
        /// <param name="exportFormat"></param>
        /// <param name="fusionImageType"></param>
        /// <param name="includeDateTime"></param>
        /// <param name="includeScale"></param>
        /// <param name="processOverWrite"></param>
        /// <returns></returns>
        string ExportAllMeasurements(List<IsiImage> images, string exportFolder, string extension, ImageFormat exportFormat,
                                     FusionImageType fusionImageType, bool includeDateTime, bool includeScale, Func<string, int> processOverWrite);

        /// <summary>
        /// Exports the image temperature values in to a file of the specified format.
        /// </summary>
        /// <param name="images"></param>
        /// <param name="exportFolder"></param>
        /// <param name="extension"></param>
        /// <param name="dataFormat"></param>
        /// <param name="includeMarkers"></param>
        /// <param name="markersOnly"></param>
        /// <param name="processOverWrite"></param>
        /// <returns></returns>
        string ExportTemperatureData(List<IsiImage> images, string exportFolder, string extension, string dataFormat, bool includeMarkers,
                                     bool markersOnly, Func<string, int> processOverWrite);

        /// <summary>
        /// Writes the table into exportFolder and shapes the output by the given graph type; the
        /// outcome is reported through ExportDataTableResult.
        /// </summary>
        ExportDataTableResult ExportDataTable(string exportFolder, DataTable table, GraphType graphType);

        /// <summary>
        /// Export the Thermal Image with a Title bar to PNG format
        /// </summary>
        /// <param name="detail">The detail for which to export the image</param>
        /// <param name="image">The source image which has already been loaded.</param>
        /// <param name="includeTemperatureScale">Indicates if the resulting export should include the legend / scale bar</param>
        /// <returns>Path to the image if successful, otherwise returns an empty string</returns>
        string ExportThermalImageAsPng(IMeasurementDetail detail, IsiImage image, bool includeTemperatureScale);
    }
}
