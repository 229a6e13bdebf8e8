/*
 * Declares a disposable measurement editor. It is handed one measurement to edit and exposes
 * settable flags for a save request and for asset modification.
 */
using System;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface
{
    public interface IMeasurementEditViewModel: IDisposable
    {
        bool IsSaveRequested { get; set; }

        bool IsMeasurementAssetModified { get; set; }


        void EditMeasurement(IMeasurementData measurement);

    }
}
