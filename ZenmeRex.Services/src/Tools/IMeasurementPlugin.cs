using ZenmeRex.ModelEntities;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using System.Drawing;
using System;

namespace ZenmeRex.Services.Tools
{
    /// <summary>
    /// InheritedExport makes every implementing class a MEF export without its own attribute, which
    /// is how plugins are discovered. Removing it hides all plugins from composition.
    /// </summary>
    [InheritedExport]
    public interface IMeasurementPlugin
    {
        /// <summary>
        /// Flag that indicates if this particular plugin is chosen to edit a file
        /// </summary>
        bool IsSaveRequested { get; set; }
        /// <summary>
        /// Check if the plugin application can express a particular file
        /// </summary>
        /// <param name="filename">File name to check support for</param>
        /// <returns>True if supported or false otherwise</returns>
        bool Supports(string filename);
        /// <summary>
        /// When isBatchEdit is true the check is made for a multi-measurement edit; it defaults to
        /// false.
        /// </summary>
        bool Supports(IMeasurementHeader measurementHeader, bool isBatchEdit = false);
        /// <summary>
        /// Overloads accept a file name, a header or a type, so a caller can ask at whatever level
        /// it has.
        /// </summary>
        bool Supports(IMeasurementType measurementType);
        /// <summary>
        /// Edit support is asked separately from Supports, so a plugin may display a measurement
        /// without allowing edits.
        /// </summary>
        bool SupportsEdit(string filename);
        bool SupportsEdit(IMeasurementType measurementType);
        /// <summary>
        /// Rename and email support are asked per measurement type, independently of edit support.
        /// </summary>
        bool SupportsRename(IMeasurementType measurementType);
        bool SupportsEmail(IMeasurementType measurementType);
        /// <summary>
        /// Header-level edit check, for callers that have a header rather than a type.
        /// </summary>
        bool SupportsEdit(IMeasurementHeader measurementHeader);
        /// <summary>
        /// Edit the given measurement
        /// </summary>
        /// <param name="measurementType">The measurement type</param>
        /// <param name="measurementDetail">The measurement data object</param>
        void EditMeasurement(IMeasurementType measurementType, IMeasurementDetail measurementDetail, IMeasurementBaseData measurementBaseData, Action invokeEmail, EditWindowTabSelection editWindowTabSelection = EditWindowTabSelection.ImageTabSelection, IIsiImageWrapper thermalImageWrapper = null);

        /// <summary>
        /// Imports a measurement from the given file
        /// </summary>
        /// <param name="filename">File's path</param>
        /// <param name="destinationFilename">Destination file's path</param>
        /// <returns>True if imported; false otherwise</returns>
        bool ImportMeasurementFromFile(string filename, string destinationFilename);

        /// <summary>
        /// Fetches the capture date of the given file
        /// </summary>
        /// <param name="filename">File's path</param>
        /// <returns>The captured date, if the file does not contain this information the methods should return current 
        /// date and time</returns>
        DateTime GetMeasurementCaptureDateFromFile(string filename, IIsiImageWrapper iIsiImageWrapper);

        /// <summary>
        /// Fetches the measurement properties from the file for its first shot.
        /// </summary>
        /// <param name="filename">File's path</param>
        /// <returns>Measurement properties - including measurement icon index</returns>
        IMeasurementProperties GetMeasurementPropertiesFromFile(string filename, IIsiImageWrapper iIsiImageWrapper);

        /// <summary>
        /// Returns the thumbnail for the given measurement
        /// </summary>
        /// <param name="measurementDetail">Measurement whose thumbnail is to be returned</param>
        /// <param name="generateDetailedPreview">True will make the system generate a detailed preview image, otherwise a genaric preview image is to be returned</param>
        /// <returns>A BitMap image that represents the preview for the capture measurement</returns>
        Bitmap GetMeasurementPreview(IMeasurementDetail measurementDetail, bool generateDetailedPreview);

        /// <summary>
        /// Returns the thumbnail for the given measurement
        /// </summary>
        /// <param name="measurementDetail">Measurement whose thumbnail is to be returned</param>
        /// <param name="generateDetailedPreview">True will make the system generate a detailed preview image, otherwise a genaric preview image is to be returned</param>
        /// <param name="iIsiImageWrapper">Image wrapper used to read the measurement</param>
        /// <returns>A BitMap image that represents the preview for the capture measurement</returns>
        Bitmap GetMeasurementPreview(IMeasurementDetail measurementDetail, bool generateDetailedPreview, IIsiImageWrapper iIsiImageWrapper);

        /// <summary>
        /// Edit the given list measurement headers and measurement details
        /// </summary>
        /// <param name="measurementHeaders">Measurement headers to be edited</param>
        /// <param name="measurementDetails">Measurement details corresponding to each measurement header</param>
        /// <param name="items">Measurement files to be edited</param>
        /// <returns>True if atleast one measurement is saved else false</returns>
        bool EditMeasurements(List<IMeasurementHeader> measurementHeaders, List<IMeasurementDetail> measurementDetails, IList<string> items = null);

        /// <summary>
        /// Check if the plugin application can express a particular file
        /// </summary>
        /// <param name="measurementHeaders">Measurement headers to support the multiple mode view edit</param>
        /// <returns>True if supported or false otherwise</returns>
        bool SupportsMultipleEdit(List<IMeasurementHeader> measurementHeaders);

        /// <summary>
        /// Check if the plugin application can express a particular file
        /// </summary>
        /// <param name="fileList">File list to support the multiple edit</param>
        /// <returns>True if supported or false otherwise</returns>
        bool SupportsMultipleEdit(List<string> fileList);

        /// <summary>
        /// Check if the plugin application can export a particular file
        /// </summary>
        /// <param name="measurementHeaders">Measurement headers to support the multiple measurement export</param>
        /// <returns>True if supported or false otherwise</returns>
        bool SupportsMultipleExport(List<IMeasurementHeader> measurementHeaders);

        /// <summary>
        /// Check if the plugin application can export a particular measurement type
        /// </summary>
        /// <param name="measurementType">The measurement type</param>
        /// <returns>True if supported or false otherwise</returns>
        bool SupportsExport(IMeasurementType measurementType);
    }
}
