using ZenmeRex.ModelEntities.Assets;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    /// <summary>
    /// Full thermal report data; PreviewWithScale and TemperatureUnit follow the user's unit
    /// setting.
    /// </summary>
    public interface IThermalMeasurementData : IBasicMeasurementData , IThermalImageInfo
    {
        /// <summary>
        /// Gets the visible light image.
        /// </summary>
        /// <returns>The visible light image if captured.</returns>
        byte[] VisibleLightImage { get; }

        /// <summary>
        /// Gets the preview with scale.
        /// </summary>
        /// <returns>Thermal preview with scale based upon user settings.</returns>
        /// <remarks>THis image can be for either Fahrenheit or Celsius.</remarks>
        byte[] PreviewWithScale { get; }

        /// <summary>
        /// The marker details associated with this measurement.
        /// </summary>
        IList<IMarkerDetails> MarkerDetails { get; }

        /// <summary>
        /// Gets an enumerable collection of text notes.
        /// </summary>
        IList<ITextNoteData> TextNotes { get; }

        /// <summary>
        /// Gets the temperature unit.
        /// </summary>
        string TemperatureUnit { get; }

        /// <summary>
        /// True if dew point is to be displayed, false otherwise.
        /// </summary>
        bool IsDewPointSelected { get; set; }

        /// <summary>
        /// The value of dew point if dew point is displayed.
        /// </summary>
        string DewPointValue { get; set; }

        /// <summary>
        /// Gets an enumerable collection of photos associated with the measurement.
        /// </summary>
        IList<IPhotoNoteData> PhotoNotes { get; }

        /// <summary>
        /// IR photos are kept apart from the visible PhotoNotes.
        /// </summary>
        IList<IIRPhotoNoteData> IRPhotoNotes { get; }

        /// <summary>
        /// Gets an enumerable collection of annotations associated with the measurement.
        /// </summary>
        IList<IAnnotationCategory> Annotations { get; }

        /// <summary>
        /// Asset path shown for the measurement in the report.
        /// </summary>
        IAssetPathContainer AssetPathContainer { get; set; }

        /// <summary>
        /// Other measurements picked for asset trending, read together with
        /// IsAssetTrendingSupported.
        /// </summary>
        IList<ISelectedMeasurement> SelectedMeasurements { get; set; }

        /// <summary>
        /// Gets or sets a value indicating that the asset trending is supported or not.
        /// </summary>
        bool IsAssetTrendingSupported { get; set; }

        /// <summary>
        /// Gets or sets the secondary readings.
        /// </summary>
        /// <returns>
        /// A collection of value-key pairs containing the secondary readings logged in the device - Supported in LT and FT measurements.
        /// </returns>
        /// <seealso cref="ZenmeRex.ModelEntities.BaseMeasurementData.ISecondaryReadings"/>
        string SecondaryReadings { get; set; }
    }
}
