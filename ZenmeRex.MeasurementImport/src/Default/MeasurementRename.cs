/*
 * Renames a measurement by passing the old and new paths to the acoustic service, the general
 * measurement service or both, depending on what the new path is. Both services are resolved from
 * the Catel service locator at construction.
 */
using System;
using ZenmeRex.MeasurementImport.Interface;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Utils;
using Catel.IoC;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.AcousticMeasurements.Interface;

namespace ZenmeRex.MeasurementImport.Default
{
    public class MeasurementRename : IMeasurementRename
    {
        #region Fields

        private readonly IMeasurementService _measurementService;
        private readonly IAcousticMeasurementService _acousticMeasurementService;

        #endregion Fields

        #region Constructors

        public MeasurementRename()
        {
            _measurementService = ServiceLocator.Default.ResolveType<IMeasurementService>();
            _acousticMeasurementService = ServiceLocator.Default.ResolveType<IFcServicesFactory>()
                .GetFcService<IAcousticMeasurementService>();
        }

        #endregion Constructors

        #region Public Methods

        public void Dispose()
        {
        }

        public bool RenameMeasurement(string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName, string oldOriginalName)
        {
            // A directory at newPath goes to both services, and the result is true if either
            // returns true. The acoustic service gets only the name that FileUtils.GetFileName
            // derives from newOriginalName.
            if (FileUtils.IsDirectory(newPath)) // Rename of an acoustic folder
            {
                var newName = FileUtils.GetFileName(newOriginalName);
                var acousticResult = _acousticMeasurementService.RenameMeasurement(oldPath, newPath, isFcCloudEntry, newName);
                var measurementResult = _measurementService.RenameMeasurement(oldPath, newPath, isFcCloudEntry, newOriginalName, oldOriginalName);
                return acousticResult | measurementResult;
            }
            else
            {
                // For a file, only a case-insensitive .AS2 extension counts as acoustic. A path
                // with no extension gives an empty extension and goes to the general service.
                var isNewFileAcoustic = System.IO.Path.GetExtension(newPath)
                .Equals(".AS2", StringComparison.InvariantCultureIgnoreCase);
                if (isNewFileAcoustic)
                {
                    // The acoustic service receives the name without its extension, so Site1.as2
                    // becomes Site1.
                    var newName = System.IO.Path.GetFileNameWithoutExtension(newOriginalName);
                    return _acousticMeasurementService.RenameMeasurement(oldPath, newPath, isFcCloudEntry, newName);
                }
                return _measurementService.RenameMeasurement(oldPath, newPath, isFcCloudEntry, newOriginalName, oldOriginalName);
            }
        }

        #endregion Public Methods
    }
}
