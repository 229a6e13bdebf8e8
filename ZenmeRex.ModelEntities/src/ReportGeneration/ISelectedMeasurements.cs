using System;
using System.Windows.Media.Imaging;

namespace ZenmeRex.ModelEntities.ReportGeneration
{
    /// <summary>
    /// Defines an interface for selected measurement data ready for view
    /// </summary>
    public interface ISelectedMeasurements
    {
        /// <summary>
        /// Preview image of the selected measurement.
        /// </summary>
        BitmapSource Preview { get; }
        /// <summary>
        /// The measurement identifier.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The name.
        /// </summary>
        string Name { get; } 

        /// <summary>
        /// Date of the last change.
        /// </summary>
        DateTime DateModified { get; }
    }
}
