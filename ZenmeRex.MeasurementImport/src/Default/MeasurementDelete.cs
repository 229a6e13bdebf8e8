/*
 * Marks measurements as deleted by path in two stores: the acoustic measurement service, which
 * comes from the services factory, and the general measurement service, both resolved from the
 * Catel service locator at construction.
 */
using System.Collections.Generic;
using ZenmeRex.Services.Measurements;
using ZenmeRex.MeasurementImport.Interface;
using Catel.IoC;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.AcousticMeasurements.Interface;

namespace ZenmeRex.MeasurementImport.Default
{
    public class MeasurementDelete : IMeasurementDelete
    {
        #region Fields

        private readonly IMeasurementService _measurementService;
        private readonly IAcousticMeasurementService _acousticMeasurementService;

        #endregion Fields

        #region Constructors

        public MeasurementDelete()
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

        /// <summary>
        /// Both services are always called, the acoustic one first, with the same path list. The
        /// result is true when either returns true; for example, acoustic false and general true
        /// gives true.
        /// </summary>
        public bool UpdateDeleteStatus(List<string> pathList, bool isFcCloudEntry)
        {
            var acousticResult = _acousticMeasurementService.DeleteMeasurementsBasedOnPathForAcoustic(pathList, isFcCloudEntry);
            var measurementResult = _measurementService.DeleteMeasurementsBasedOnPath(pathList, isFcCloudEntry);
            return acousticResult | measurementResult;
        }

        #endregion Public Methods
    }
}
