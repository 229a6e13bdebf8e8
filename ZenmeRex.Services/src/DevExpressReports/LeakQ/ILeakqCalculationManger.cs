/*
 * Declares the contract for leak cost calculations on acoustic measurement data and for writing
 * LeakQ data into a DevExpress report. The two cost-per-liter-per-minute methods take identical
 * inputs and differ only by name: one uses metadata operating conditions, the other default ones.
 */
using System.Collections.Generic;
using DevExpress.XtraReports.UI;
using ZenmeRex.DevExpressTemplates.Common;
using ZenmeRex.ModelEntities.DevExpressReports.LeakQ;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;

namespace ZenmeRex.Services.DevExpressReports.LeakQ
{
    public interface ILeakqCalculationManger
    {
        IList<UnitSystem> GetAllUnitSystems(UnitSystem unitSystem);

        double CalculateCostsPerLiterPerMinuteUsingMetadataOpConditions(UnitSystem unitSystem,
            IAcousticMeasurementData acousticMeasurementData);

        /// <summary>
        /// Returns nothing, so any result shows up only as changes to the report instance passed
        /// in.
        /// </summary>
        void UpdateLeakQDataToReport(XtraReport report, UnitSystem unitSystem,
            ObservableTypedList<IMeasurementData> measData);

        double CalculateCostsPerLiterPerMinuteUsingDefaultOpConditions(UnitSystem unitSystem,
            IAcousticMeasurementData acousticMeasurementData);
    }
}
