/*
 * Provides the template flow that report data generators share. GetReportData stores the detail
 * ids and the view-model dictionary, then calls the PopulateReportData hook. Dispose calls the
 * OnDispose hook. Both hooks do nothing here.
 */
using ZenmeRex.Desktop.Services.Base.Interface;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.Services.Base
{
    public class BaseReportDataGenerationService : IBaseReportDataGenerationService
    {
        protected IList<string> _measurementDetailIds;

        /// <summary>
        /// Holds the caller's dictionary itself, not a copy, so the caller sees any entries that
        /// subclasses fill or remove.
        /// </summary>
        protected Dictionary<string, ReportTemplateUtilizationViewModelBase> _thermalReportMeasurementViewModelData;

        protected virtual void OnDispose()
        {
        }
        
        protected virtual void PopulateReportData()
        {
        }

        #region Public Methods

        public BaseReportDataGenerationService()
        {
        }

        public void GetReportData(
            IList<string> measurementDetailIds, Dictionary<string, ReportTemplateUtilizationViewModelBase> measurementsData)
        {
            _measurementDetailIds = measurementDetailIds;
            _thermalReportMeasurementViewModelData = measurementsData;
            PopulateReportData();
        }

        public void Dispose()
        {
            OnDispose();
        }

        #endregion

    }
}
