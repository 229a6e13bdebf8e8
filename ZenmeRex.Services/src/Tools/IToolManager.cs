using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ZenmeRex.Services.Tools
{
    /// <summary>
    /// Defines a tool manager
    /// </summary>
    public interface IToolManager
    {
        /// <summary>
        /// Finds plugins from the application path and interates it all
        /// </summary>
        void BeginLoadingPlugins();
        /// <summary>
        /// Unloads and releases all unmanaged resources used by the tool manager
        /// </summary>
        void UnloadPlugins();
       /// <summary>
        /// Enumerates all supported tool types
        /// </summary>
        IEnumerable<IToolType> SupportedToolTypes { get; }
        /// <summary>
        /// Enumerates all supported measurement plugins
        /// </summary>
        IEnumerable<IMeasurementPlugin> SupportedMeasurementPlugins { get; }
        /// <summary>
        /// Gets all the known tools for the user certain user
        /// </summary>
        /// <param name="userId">User's id for whom we want the data</param>
        /// <returns>An enumeration of known tools</returns>
        IEnumerable<IKnownTool> GetKnownTools(string userId);
        /// <summary>
        /// Adds to the database a new known tool
        /// </summary>
        /// <param name="userId">Id of the user related to this tool</param>
        /// <param name="knownTool">Known tool data to add to the database</param>
        /// <returns>A Task Performing the operation </returns>
        bool AddKnownTool(string userId, KnownTool knownTool);
        /// <summary>
        /// Flag that indicates if save was requested and if it has a impac in the
        /// header of the camera features like icon tab replacement
        /// </summary>
        bool IsSaveRequested { get; set; }
        /// <summary>
        /// Finds out if any of the supported plugins can handle the specified measurement type
        /// </summary>
        /// <param name="measurementType">The measurement type to find in supported plugins</param>
        /// <returns>True if any plugin supports it, False if no one supports</returns>
        bool HasEditCapability(IMeasurementType measurementType);
        /// <summary>
        /// Finds out if any of the supported plugins can handle the specified measurement type for editing the name
        /// </summary>
        /// <param name="measurementType">The measurement type to find in supported plugins</param>
        /// <returns>True if any plugin supports it, False if no one supports</returns>
        bool HasRenameCapability(IMeasurementType measurementType);

        /// <summary>
        /// Finds out if any of the supported plugins can handle the specified measurement type for email
        /// </summary>
        /// <param name="measurementType">The measurement type to find in supported plugins</param>
        /// <returns></returns>
        bool HasEmailCapability(IMeasurementType measurementType);
        /// <summary>
        /// Edits the given data swith the first plugin tat supports the measurementType
        /// </summary>
        /// <param name="measurementType">The measurement type</param>
        /// <param name="measurementBaseData">Measurement data object</param>
        void EditMeasurement(IMeasurementType measurementType, IMeasurementBaseData measurementBaseData, Action emailMethod, EditWindowTabSelection editWindowTabSelection = EditWindowTabSelection.ImageTabSelection, IIsiImageWrapper thermalImageWrapper = null);

        /// <summary>
        /// Edits the given list measurement headers and measurement details
        /// </summary>
        /// <param name="measurementHeaders">Measurement headers to be edited</param>
        /// <param name="measurementDetails">Measurement details corresponding to each measurement header</param>
        /// <returns>True if measurement headers or measurement details has been changed else false</returns>
        bool EditMeasurements(List<IMeasurementHeader> measurementHeaders, List<IMeasurementDetail> measurementDetails);

        /// <summary>
        /// Check for camera firmware update
        /// </summary>
        /// <param name="tool">Tool for which check for camera firmware update</param>
        void CheckForCameraFirmwareUpdate(ITool tool);

        /// <summary>
        /// Find out if any of the supported plugins can handle the specified measurement type for export feature
        /// </summary>
        /// <param name="measurementType">The measurement type to find in supported plugins</param>
        /// <returns>True if any plugin supports it, False if no one supports</returns>
        bool HasExportCapability(IMeasurementType measurementType);

        /// <summary>
        /// Event fired when a USB Xml tool is connected
        /// </summary>
        event ToolsConnect OnToolsConnect;

        /// <summary>
        /// Event fired when a USB Xml is disconnected
        /// </summary>
        event ToolsDisconnect OnToolsDisconnect;

        /// <summary>
        /// Start Scanning for supported Tools from all supported ToolTypes
        /// </summary>
        void StartToolScan();

        /// <summary>
        /// Event fired when camera firmware update is available
        /// </summary>
        event FirmwareAvailable OnFirmwareAvailable;

        /// <summary>
        /// Stop All Tool Manager Scan
        /// </summary>
        void StopToolScan();
    }
}
