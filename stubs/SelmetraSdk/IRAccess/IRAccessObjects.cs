// Stand-in for the maker's thermal-image SDK (not served): the types the IRAccess1 library's
// public image, movie, palette and file objects (016) implement or hand out.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Selmetra.Thermography.IRAccess
{
    /// <summary>The compass reading stored with an image, per frame.</summary>
    public interface CompassData
    {
        bool GetCompassReadingValid(int frameIndex);
        double GetCompassBearing(int frameIndex);
        double GetCompassPitch(int frameIndex);
    }

    public interface GPSData
    {
        string GetGPSReading(int frameIndex);
    }

    public interface AirTemperatureData
    {
        double GetAirTemperature();
    }

    public interface RelativeHumidityData
    {
        double GetRelativeHumidity();
    }

    /// <summary>How an image's or movie's bitmaps are made: object type, format, size, zoom, interpolation, overrides.</summary>
    public interface IIRBitmapGenerationSettings
    {
        BITMAP_OBJECT_TYPE BitmapObjectType { get; set; }
        PixelFormat BitmapFormat { get; set; }
        Size IRBitmapSize { get; set; }
        InterpolationMode IRPortionInterpolationMode { get; set; }
        InterpolationMode VLPortionInterpolationMode { get; set; }
        float FractionalZoom { get; set; }
        bool? PIPModeOverride { get; set; }
        int? BlendingLevelOverride { get; set; }
    }

    /// <summary>An object that tells its handlers when one of its properties changes.</summary>
    public abstract class PropertyChangeInitiator : INotifyPropertyChanged
    {
        protected PropertyChangedEventHandler _handlers;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _handlers = (PropertyChangedEventHandler)Delegate.Combine(_handlers, value); }
            remove { _handlers = (PropertyChangedEventHandler)Delegate.Remove(_handlers, value); }
        }

        protected void raise_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            _handlers?.Invoke(sender, args);
        }
    }

    /// <summary>An object that reacts to the property changes of the objects it uses.</summary>
    public interface IPropertyChangeWatcher
    {
        void HandlePropertyChange(object sender, PropertyChangedEventArgs args);
    }

    public enum IMAGE_SHARPENING_MODE
    {
        IMAGE_SHARPENING_OFF = 0
    }

    /// <summary>Walks the sensor points a marker covers, one raster line at a time.</summary>
    public interface IRasterizedIRMarkerIterator : IDisposable
    {
        Rectangle IRSensorAreaOverlap { get; }
        int RasterLineCount { get; }
        bool MoveNext();
        void Reset();
        int[] GetFirstRasterLine(out int irSensorRow);
        int[] GetNextRasterLine(ref int irSensorRow);
    }

    /// <summary>The key/value items a marker keeps with its settings.</summary>
    public partial interface IConfigDataContainer
    {
        void ClearConfig();
        int AddConfigItem(string configItemKey, string configItemData, ref int err);
        int GetConfigItemsCount();
        string GetConfigItemKey(int configItemIndex, ref int err);
        string GetConfigItemData(int configItemIndex, ref int err);
        int DeleteConfigItem(int configItemIndex);
        int ChangeConfigItem(int configItemIndex, string configItemKey, string configItemData);
    }

    /// <summary>The reference images stored with an image, by kind.</summary>
    public partial interface ReferenceImages
    {
        int GetReferenceImageCount(int type);
        ReferenceImage GetReferenceImageByIndex(int type, int index);
        void DeleteReferenceImageByIndex(int type, int index);
    }

    public partial interface ReferenceImage
    {
    }

    public partial interface ReferenceImage_Visible : ReferenceImage
    {
    }

    /// <summary>A file the IRAccess library opens images from.</summary>
    /// <summary>A file an image or movie was loaded from.</summary>
    public partial interface IRFile_Base : IDisposable
    {
        void SaveAs(string fileName, IDebuggingLogger log, bool showProgressBar);
    }

    public partial interface IRFile : IRFile_Base
    {
    }

    /// <summary>A file the IRAccess library opens images and movies from.</summary>
    public partial interface IRFileEx : IRFile_Base
    {
    }

    /// <summary>The statistics of markers a caller can ask for.</summary>
    public enum MarkerStatisticType
    {
    }

    /// <summary>How a palette's scale is set: automatically from the image or by hand.</summary>
    public enum PALETTE_MODE_TYPE
    {
        PALETTE_SCALE_AUTOMATIC
    }
}
