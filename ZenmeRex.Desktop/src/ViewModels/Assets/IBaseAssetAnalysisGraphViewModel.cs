/*
 * Declares the shared graph position, a DateTime X and a double Y, and whether annotations are
 * hidden.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IBaseAssetAnalysisGraphViewModel
    {
        DateTime XIndex { get; set; }
        double YIndex { get; set; }
        bool IsSelectedMeasurementAnnotationHidden { get; set; }
    }
}
