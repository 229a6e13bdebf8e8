/*
 * Declares the thermal analysis graph contract. It adds measurement collection input and a
 * temperature-type change event to the base graph members. The file also declares a test-point
 * selection delegate taking a string array.
 */
using ZenmeRex.ModelEntities.Assets;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public delegate void TestPointSelectionDelegate(string[] testPointAsset);

    public interface IAssetAnalysisGraphUserControl : IBaseAssetAnalysisGraphViewModel
    {
        void NotifyMeasurementCollection(IList<ISelectedMeasurement> measurements);
        event NotifyTemperatureTypeChangeDelegate TemperatureChanageNotificationEvent;     
    }

}
