/*
 * Discovers tool-type and measurement plugins through MEF composition over the *.Plugin.dll files
 * in the application's base directory, then acts as their front end. While scanning, it subscribes
 * to each tool type's connect, disconnect and firmware events and re-raises them through its own
 * events. Measurement editing and capability queries go to the first plugin that reports support.
 * Known tools are stored per user as serialized strings in the data access layer. With the
 * parameterless constructor, BeginLoadingPlugins must run before StartToolScan, because the plugin
 * lists stay empty until composition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using Catel.Collections;
using Catel.IoC;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Utils;
using BriviFen.Models;

namespace ZenmeRex.Services.Tools.Default
{
    public class ToolManager : IToolManager
    {
        private readonly IDataAccessLayer _dataAccessLayer;

        /// <summary>
        /// The three handlers forward tool-type events unchanged to this manager's subscribers.
        /// They are attached in StartToolScan and detached in StopToolScan and UnloadPlugins.
        /// </summary>
        private void SupportedToolType_OnToolsDisconnect(IEnumerable<string> e)
        {
            OnToolsDisconnect?.Invoke(e);
        }

        private void SupportedToolType_OnToolsConnect(IList<ITool> e, IList<ISelmetraDevice> selmetraDevices = null)
        {
            OnToolsConnect?.Invoke(e, selmetraDevices);
        }

        private void SupportedToolType_FirmwareAvailableEvent(string serialNumber)
        {
            OnFirmwareAvailable?.Invoke(serialNumber);
        }

        public ToolManager()
        {
            var dataAccessLabel = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = dataAccessLabel.GetDataAccessLayer<IDataAccessLayer>();
            // With empty sequences, capability queries return false and the scan loops do nothing
            // until plugins are loaded.
            SupportedToolTypes = Enumerable.Empty<IToolType>();
            SupportedMeasurementPlugins = Enumerable.Empty<IMeasurementPlugin>();
        }

        /// <summary>
        /// Lets callers supply tool types and plugins directly instead of loading them from disk.
        /// </summary>
        public ToolManager(IEnumerable<IToolType> toolTypes, IEnumerable<IMeasurementPlugin> measurementPlugins)
        {
            var dataAccessLabel = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = dataAccessLabel.GetDataAccessLayer<IDataAccessLayer>();
            SupportedToolTypes = toolTypes;
            SupportedMeasurementPlugins = measurementPlugins;
        }

        public event ToolsConnect OnToolsConnect;
        public event ToolsDisconnect OnToolsDisconnect;

        public event FirmwareAvailable OnFirmwareAvailable;

        public void StopToolScan()
        {
            // Handlers are detached first, and then each tool type's scan notifications are
            // paused.
            foreach (var supportedToolType in SupportedToolTypes)
            {
                supportedToolType.OnToolsConnect -= SupportedToolType_OnToolsConnect;
                supportedToolType.OnToolsDisconnect -= SupportedToolType_OnToolsDisconnect;
                supportedToolType.OnFirmwareAvailable -= SupportedToolType_FirmwareAvailableEvent;
                supportedToolType.PauseNotifyToolScanData();
            }
        }

        public void StartToolScan()
        {
            // Each call adds another subscription, so calling StartToolScan twice without
            // StopToolScan in between relays every event twice.
            foreach (var supportedToolType in SupportedToolTypes)
            {
                supportedToolType.OnToolsConnect += SupportedToolType_OnToolsConnect;
                supportedToolType.OnToolsDisconnect += SupportedToolType_OnToolsDisconnect;
                supportedToolType.OnFirmwareAvailable += SupportedToolType_FirmwareAvailableEvent;
                supportedToolType.StartToolScanAndNotify();
            }
        }

        public void BeginLoadingPlugins()
        {
            LoadPlugins();
        }

        public void UnloadPlugins()
        {
            foreach (var supportedToolType in SupportedToolTypes)
            {
                supportedToolType.OnToolsConnect -= SupportedToolType_OnToolsConnect;
                supportedToolType.OnToolsDisconnect -= SupportedToolType_OnToolsDisconnect;
                supportedToolType.OnFirmwareAvailable -= SupportedToolType_FirmwareAvailableEvent;
                supportedToolType.Unload();
            }
        }

        /// <summary>
        /// Assigned by MEF when LoadPlugins composes this instance.
        /// </summary>
        [ImportMany(typeof(IToolType))]
        public IEnumerable<IToolType> SupportedToolTypes { get; private set; }

        public bool IsSaveRequested { get; set; }

        [ImportMany(typeof(IMeasurementPlugin))]
        public IEnumerable<IMeasurementPlugin> SupportedMeasurementPlugins { get; private set; }

        public void CheckForCameraFirmwareUpdate(ITool tool)
        {
            tool.ToolType.CheckForFirmwareUpdates(tool.Device);
        }

        public IEnumerable<IKnownTool> GetKnownTools(string userId)
        {
            //Read from DB
            _dataAccessLayer.GetKnownTools(userId, out var knowToolStrings);
            // Strings that deserialize to null are skipped, so the result can be shorter than the
            // stored list.
            var knownTools = new List<IKnownTool>();
            knowToolStrings.ForEach(x =>
            {
                var t = SerializationUtils.Deserialize<KnownTool>(x);
                if (t != null)
                {
                    knownTools.Add(t);
                }
            });
            return knownTools;
        }

        public bool AddKnownTool(string userId, KnownTool knownTool)
        {
            var jsonKnownTool = SerializationUtils.Serialize(knownTool);
            // The tool is stored as serialized text, and the data layer's success flag is
            // returned.
            return _dataAccessLayer.CreateKnownTool(userId, jsonKnownTool);
        }

        public bool HasEditCapability(IMeasurementType measurementType)
        {
            // True when at least one loaded plugin supports the type; false when no plugins are
            // loaded.
            return SupportedMeasurementPlugins.Any(x => x.SupportsEdit(measurementType));
        }

        public bool HasRenameCapability(IMeasurementType measurementType)
        {
            return SupportedMeasurementPlugins.Any(x => x.SupportsRename(measurementType));
        }

        public bool HasEmailCapability(IMeasurementType measurementType)
        {
            return SupportedMeasurementPlugins.Any(x => x.SupportsEmail(measurementType));
        }

        public void EditMeasurement(IMeasurementType measurementType,
            IMeasurementBaseData measurementBaseData,
            Action invokeEmail,
            EditWindowTabSelection editWindowTabSelection = EditWindowTabSelection.Report,
            IIsiImageWrapper thermalImageWrapper = null)
        {
            // Only the first plugin that supports editing is used. The full measurement detail is
            // fetched from the data layer by the base data's detail id.
            var supportedMeasurementPlugin = SupportedMeasurementPlugins.FirstOrDefault(x => x.SupportsEdit(measurementType));
            if (supportedMeasurementPlugin != null)
            {
                supportedMeasurementPlugin.EditMeasurement(measurementType,
                    _dataAccessLayer.RetriveMeasurementDetailByDetailId(measurementBaseData.MeasurementDetailId),
                    measurementBaseData,
                    invokeEmail,
                    editWindowTabSelection,
                    thermalImageWrapper);
            }
            // The plugin's save flag is copied after the edit; when no plugin supports editing,
            // IsSaveRequested keeps its previous value.
            if (supportedMeasurementPlugin != null)
            {
                IsSaveRequested = supportedMeasurementPlugin.IsSaveRequested;
            }
        }

        public bool HasExportCapability(IMeasurementType measurementType)
        {
            return SupportedMeasurementPlugins.Any(x => x.SupportsExport(measurementType));
        }

        private void LoadPlugins()
        {
            ZenmeRexLogger.Logger.LogDebug("Start LoadPlugins");
            var aggregateCatalog = new AggregateCatalog();
            // BaseDirectory ends with a separator, so GetDirectoryName yields the base directory
            // itself rather than its parent.
            var pluginsDirectory = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            foreach (var file in Directory.GetFiles(pluginsDirectory, "*.Plugin.dll", SearchOption.TopDirectoryOnly))
            {
                var catalog = new AssemblyCatalog(file);
                try
                {
                    // Enumerating Parts forces the assembly's types to load, so load errors
                    // surface here rather than during composition.
                    catalog.Parts.ToArray();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // After a type load failure the loader exceptions are logged, but the catalog
                    // is still added below; any other exception skips the file.
                    ZenmeRexLogger.Logger.LogException("ReflectionTypeLoadException", ex);
                    foreach (var loaderException in ex.LoaderExceptions)
                    {
                        ZenmeRexLogger.Logger.LogException("LoaderException", loaderException);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("LoadPlugins", ex);
                    continue;
                }

                aggregateCatalog.Catalogs.Add(catalog);
            }
            ZenmeRexLogger.Logger.LogDebug("Completed For Each Directory.GetDirectories(pluginsDirectory)");

            try
            {
                // All plugin catalogs are composed into this instance in one step, which fills
                // both ImportMany properties; a composition failure is logged and not rethrown.
                var container = new CompositionContainer(aggregateCatalog);
                container.ComposeParts(this);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("LoadPlugins_1", ex);
            }
            ZenmeRexLogger.Logger.LogDebug("Completed LoadPlugins()");
        }

        public bool EditMeasurements(List<IMeasurementHeader> measurementHeaders, List<IMeasurementDetail> measurementDetails)
        {
            // The plugin is chosen by the whole list of measurement file names, so one plugin must
            // accept all of them together.
            var filesName = measurementDetails.Select(x => x.MeasFile).ToList();

            var supportedMeasurementPlugin = SupportedMeasurementPlugins.FirstOrDefault(x =>
            x.SupportsMultipleEdit(filesName));
            if (supportedMeasurementPlugin == null)
            {
                // Returns false when no plugin supports editing these files together; otherwise it
                // returns the plugin's own result.
                return false;
            }

            return supportedMeasurementPlugin.EditMeasurements(measurementHeaders, measurementDetails, null);
        }
    }

    /// <summary>
    /// Plain data record of a tool known to a user, serialized to and from the strings the data
    /// layer keeps.
    /// </summary>
    public class KnownTool : IKnownTool
    {
        public int Id { get; set; }
        public string WirelessId { get; set; }
        public string SerialNumber { get; set; }
        public string Model { get; set; }
        public CommunicationChannel Channel { get; set; }
        public string Name { get; set; }
        public string UserId { get; set; }
    }
}
