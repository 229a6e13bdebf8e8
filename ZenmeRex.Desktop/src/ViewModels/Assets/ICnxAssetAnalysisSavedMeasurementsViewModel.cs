/*
 * Declares the Cnx saved-measurements list: an observable collection of interface-typed items and
 * a selected item typed as the concrete default class. It also offers a fetch by asset id and a
 * parameterless selection-change event.
 */
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Utils;
using System.Collections.ObjectModel;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface ICnxAssetAnalysisSavedMeasurementsViewModel
    {
        event NotifyMeasurementSelectionChangeDelegate MeasurementSelectionChanageNotificationEvent;
        ObservableCollection<IAssetAnalysisSavedCnxMeasurementViewModel> SelectedMeasurements { get; set; }
        ZenmeRex.Desktop.ViewModels.Assets.Default.AssetAnalysisSavedCnxMeasurementViewModel SelectedItem { get; set; }

        void FetchMeasurementsOnSelectionChange(string assetId);
    }
}
