/*
 * Declares the thermal asset-analysis measurement list. It receives measurement collections,
 * tracks the selected item and reacts to graph type changes. A parameterless event is raised when
 * the measurement selection changes.
 */
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Utils;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetAnalysisAssignedMeasurementsControl
    {
        Default.AssetSelectedMeasurementViewModel SelectedItem { get; set; }
        void NotifyMeasurementCollection(IList<ISelectedMeasurement> measurements);
        void SelectedGraphChanged(AssetSelectedGraphType grapahType);
        event NotifyMeasurementSelectionChangeDelegate MeasurementSelectionChanageNotificationEvent;

        //mUpdate the chart type to [CenterPoint] if user clicks on any measurement
        void UpdateGrpahTypeToCenterPointOnSelectionChange();
    }
}
