// Stand-in for the maker's thermal-image SDK (not served): the markers of an infrared image and
// their collection. A marker carries the readings it was given (kept in Celsius) and reads them in
// any unit; nothing is measured from pixels.
using System.Collections.Generic;
using System.Drawing;
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace Selmetra.Thermography.IRAccess
{
    public enum IR_MARKER_TYPE
    {
        IR_MARKER_HOTSPOT = 0,
        IR_MARKER_COLDSPOT,
        IR_MARKER_CENTERSPOT,
        IR_MARKER_CENTERBOX,
        IR_MARKER_POINT,
        POINT_MARKER,
        RECTANGLE_MARKER,
        POLYGON_MARKER,
        POINT_LINE_MARKER,
        POINT_ELLIPSE_MARKER,
        LINE,
        ELLIPSE,
        HOT = IR_MARKER_HOTSPOT,
        HOTSPOT_MARKER = IR_MARKER_HOTSPOT,
        COLD = IR_MARKER_COLDSPOT,
        COLDSPOT_MARKER = IR_MARKER_COLDSPOT,
        CENTER = IR_MARKER_CENTERSPOT,
        CENTERPOINT_MARKER = IR_MARKER_CENTERSPOT,
        CENTER_BOX = IR_MARKER_CENTERBOX,
        CENTERBOX_MARKER = IR_MARKER_CENTERBOX,
        IR_MARKER_SPOT = IR_MARKER_POINT,
        IR_MARKER_RECT = RECTANGLE_MARKER,
        IR_MARKER_LINE = LINE,
        IR_MARKER_ELLIPSE = ELLIPSE,
        IR_MARKER_CIRCLE = ELLIPSE + 1,
        IR_MARKER_AREA,
        IR_MARKER_ISOTHERM,
        SPOT,
        BOX,
        IR_MARKER_TYPE_SPOT = IR_MARKER_POINT,
        IR_MARKER_TYPE_RECTANGLE = RECTANGLE_MARKER,
        IR_MARKER_TYPE_BOX = IR_MARKER_CENTERBOX,
        IR_MARKER_TYPE_CROSSHAIR = IR_MARKER_CENTERSPOT,
        IR_MARKER_TYPE_LINE = LINE,
        IR_MARKER_TYPE_ELLIPSE = ELLIPSE,
        IR_MARKER_TYPE_CIRCLE = IR_MARKER_CIRCLE,
        IR_MARKER_TYPE_ISOTHERM_SPHERE = IR_MARKER_ISOTHERM,
        IR_MARKER_TYPE_POLYGON = POLYGON_MARKER,
        // The image and movie objects' names for the kinds above, as the objects that make
        // markers and the marker objects that read them back use them; the full-sensor box and
        // the kinds the drawing code alone names are of their own.
        IR_MARKER_FULL_ARRAY_BOX = 17,
        IR_MARKER_TYPE_AUTOTEMPSPOT = 18,
        HORIZONTAL_LINE = 19,
        VERTICAL_LINE = 20,
        HOT_POINT = 21,
        COLD_POINT = 22,
        IR_MARKER_USER_DEFINED_POINT = POINT_MARKER,
        IR_MARKER_TYPE_POINT = POINT_MARKER,
        IRMARKERTYPE_POINT = POINT_MARKER,
        POINT = POINT_MARKER,
        IR_MARKER_USER_DEFINED_RECT = RECTANGLE_MARKER,
        IR_MARKER_TYPE_RECTANGE = RECTANGLE_MARKER,
        IRMARKERTYPE_RECT = RECTANGLE_MARKER,
        RECTANGLE = RECTANGLE_MARKER,
        IR_MARKER_USER_DEFINED_POLYGON = POLYGON_MARKER,
        IRMARKERTYPE_POLYGON = POLYGON_MARKER,
        POLYGON = POLYGON_MARKER,
        IR_MARKER_USER_DEFINED_LINE = LINE,
        LINE_MARKER = LINE,
        IRMARKERTYPE_LINE = LINE,
        IR_MARKER_USER_DEFINED_ELLIPSE = ELLIPSE,
        ELLIPSE_MARKER = ELLIPSE,
        IRMARKERTYPE_ELLIPSE = ELLIPSE,
        IR_MARKER_HOT_POINT = IR_MARKER_HOTSPOT,
        IR_MARKER_TYPE_MAX = IR_MARKER_HOTSPOT,
        IRMARKERTYPE_POINT_HOT = IR_MARKER_HOTSPOT,
        IR_MARKER_TYPE_HOTSPOT = IR_MARKER_HOTSPOT,
        IR_MARKER_COLD_POINT = IR_MARKER_COLDSPOT,
        IR_MARKER_TYPE_MIN = IR_MARKER_COLDSPOT,
        IRMARKERTYPE_POINT_COLD = IR_MARKER_COLDSPOT,
        IR_MARKER_TYPE_COLDSPOT = IR_MARKER_COLDSPOT,
        IR_MARKER_CENTER_POINT = IR_MARKER_CENTERSPOT,
        IR_MARKER_TYPE_CENTER_SPOT = IR_MARKER_CENTERSPOT,
        IRMARKERTYPE_POINT_CENTER = IR_MARKER_CENTERSPOT,
        CENTER_POINT = IR_MARKER_CENTERSPOT,
        IR_MARKER_CENTER_BOX = IR_MARKER_CENTERBOX,
        IR_MARKER_TYPE_HOT_SPOT = IR_MARKER_CENTERBOX,
        IRMARKERTYPE_BOX_CENTER = IR_MARKER_CENTERBOX,
        IR_MARKER_TYPE_BOX_SPOTS = IR_MARKER_CENTERBOX,
        IR_MARKER_TYPE_REF = IR_MARKER_FULL_ARRAY_BOX,
        IRMARKERTYPE_FULL_IR_SENSOR = IR_MARKER_FULL_ARRAY_BOX,
        FULL_SENSOR_BOX = IR_MARKER_FULL_ARRAY_BOX,
        FULL_IR_SENSOR = IR_MARKER_FULL_ARRAY_BOX
    }

    public partial class IRMarker_StandIn
    {
        public bool IsOrphan { get; set; }
        public bool IsStandard => Type == IR_MARKER_TYPE.IR_MARKER_HOTSPOT || Type == IR_MARKER_TYPE.IR_MARKER_COLDSPOT
            || Type == IR_MARKER_TYPE.IR_MARKER_CENTERSPOT || Type == IR_MARKER_TYPE.IR_MARKER_CENTERBOX || Type == IR_MARKER_TYPE.IR_MARKER_FULL_ARRAY_BOX;

        /// <summary>Where the marker lies on the sensor, and a polygon's corners there.</summary>
        public Rectangle SensorLocation { get; set; }
        public Point[] PolygonCoordinates { get; set; } = new Point[0];

        public Rectangle GetSensorLocation(int frameIndex) => SensorLocation;
        public Point[] GetPolygonCoordinates(bool irSensorCoordinates) => PolygonCoordinates;

        public string Name { get; set; }
        public IR_MARKER_TYPE Type { get; set; }
        public bool Visible { get; set; } = true;
        public IConfigDataContainer ConfigData { get; } = ConfigData_Implementation.New(string.Empty);

        /// <summary>The readings, in Celsius.</summary>
        public double MinTempC { get; set; }
        public double MaxTempC { get; set; }
        public double AvgTempC { get; set; }
        public double StdDevC { get; set; }
        public double BackgroundTempC { get; set; }
        public double Emissivity { get; set; } = 0.95;

        private static double As(double celsius, TemperatureUnit unit)
        {
            return TemperatureMath.ConvertTemperatureUnits(celsius, TemperatureUnit.Celsius, unit);
        }

        public double GetMinTemp(int frameIndex, TemperatureUnit unit) => As(MinTempC, unit);
        public double GetMaxTemp(int frameIndex, TemperatureUnit unit) => As(MaxTempC, unit);
        public double GetAvgTemp(int frameIndex, TemperatureUnit unit) => As(AvgTempC, unit);
        public double GetAvgTemp(TemperatureUnit unit) => As(AvgTempC, unit);
        /// <summary>A spread: the same in Celsius and Kelvin, 9/5 of it in Fahrenheit.</summary>
        public double GetStdDev(TemperatureUnit unit) => unit == TemperatureUnit.Fahrenheit ? StdDevC * 9.0 / 5.0 : StdDevC;
        public double GetStdDev(int frameIndex, TemperatureUnit unit) => GetStdDev(unit);
        public double GetBackgroundTemp(TemperatureUnit unit) => As(BackgroundTempC, unit);
        public double GetEmissivity() => Emissivity;

        public double GetMinTemp(int frameIndex, TEMP_UNIT unit) => GetMinTemp(frameIndex, unit.ToTemperatureUnit());
        public double GetMaxTemp(int frameIndex, TEMP_UNIT unit) => GetMaxTemp(frameIndex, unit.ToTemperatureUnit());
        public double GetAvgTemp(int frameIndex, TEMP_UNIT unit) => GetAvgTemp(frameIndex, unit.ToTemperatureUnit());
        public double GetAvgTemp(TEMP_UNIT unit) => GetAvgTemp(unit.ToTemperatureUnit());
        public double GetStdDev(TEMP_UNIT unit) => GetStdDev(unit.ToTemperatureUnit());
        public double GetStdDev(int frameIndex, TEMP_UNIT unit) => GetStdDev(unit.ToTemperatureUnit());
        public double GetBackgroundTemp(TEMP_UNIT unit) => GetBackgroundTemp(unit.ToTemperatureUnit());
    }

    /// <summary>A marker whose place and settings can be changed.</summary>
    public partial class IRMarker2_StandIn : IRMarker_StandIn
    {
        public Rectangle Bounds { get; private set; }
        public Point[] Points { get; private set; } = new Point[0];

        public double SetEmissivity(double emissivity)
        {
            Emissivity = emissivity;
            return Emissivity;
        }

        public double SetBackgroundTemp(double value, TemperatureUnit unit)
        {
            BackgroundTempC = TemperatureMath.ConvertTemperatureUnits(value, unit, TemperatureUnit.Celsius);
            return value;
        }

        public double SetBackgroundTemp(double value, TEMP_UNIT unit) => SetBackgroundTemp(value, unit.ToTemperatureUnit());

        public bool SetPointRectEllipseCoordinates(bool pixelCoordinates, Rectangle bounds)
        {
            Bounds = bounds;
            return true;
        }

        public bool SetLineCoordinates(bool pixelCoordinates, Point start, Point end)
        {
            Points = new[] { start, end };
            return true;
        }

        public bool SetPolygonCoordinates(bool pixelCoordinates, Point[] points)
        {
            Points = points;
            return true;
        }
    }

    /// <summary>The standard and user-defined markers of an image.</summary>
    public partial interface MarkersCollection
    {
        IRMarker GetStdMarker(IR_MARKER_TYPE type);
        IRMarker GetUserDefinedMarkerByIndex(int index);
        int GetUserDefinedMarkerCount();
        bool MarkersVisible { get; set; }
    }

    public partial class IRImageBase_StandIn
    {
        /// <summary>Standard markers by type; a type not set here has none.</summary>
        public Dictionary<IR_MARKER_TYPE, IRMarker> StandardMarkers { get; } = new Dictionary<IR_MARKER_TYPE, IRMarker>();
        public List<IRMarker> UserDefinedMarkers { get; } = new List<IRMarker>();

        public IRMarker GetStdMarker(IR_MARKER_TYPE type) => StandardMarkers.TryGetValue(type, out var marker) ? marker : null;
        public IRMarker GetUserDefinedMarkerByIndex(int index) => index >= 0 && index < UserDefinedMarkers.Count ? UserDefinedMarkers[index] : null;
        public int GetUserDefinedMarkerCount() => UserDefinedMarkers.Count;
        public bool MarkersVisible { get; set; } = true;
    }

    public static partial class TemperatureUnitConversion
    {
        /// <summary>The protocol-buffer unit as an IRAccess unit (same order: Celsius, Fahrenheit, Kelvin).</summary>
        public static TemperatureUnit ToTemperatureUnit(this TEMP_UNIT unit)
        {
            return (TemperatureUnit)(int)unit;
        }
    }
}

namespace Selmetra.Thermography.IRAccess.OAImageImplementation
{
    public partial class IRMarker_Implementation : IRMarker2_StandIn
    {
    }

    /// <summary>Key/value settings of a marker, serialized as XML.</summary>
    public partial class ConfigData_Implementation : IConfigDataContainer
    {
        private readonly Dictionary<string, string> _items = new Dictionary<string, string>();

        public static ConfigData_Implementation New(string serializedState)
        {
            var config = new ConfigData_Implementation();
            if (!string.IsNullOrEmpty(serializedState))
            {
                foreach (var item in System.Xml.Linq.XElement.Parse(serializedState).Elements("Item"))
                {
                    config._items[(string)item.Attribute("Key")] = (string)item.Attribute("Value");
                }
            }
            return config;
        }

        public void ClearConfig()
        {
            _items.Clear();
        }

        /// <summary>Adds or replaces the item; result is 0. Returns the item's index.</summary>
        public int AddConfigItem(string key, string value, ref int result)
        {
            _items[key] = value;
            result = 0;
            return new List<string>(_items.Keys).IndexOf(key);
        }

        public int GetConfigItemsCount() => _items.Count;

        public string GetConfigItemKey(int index, ref int err) => new List<string>(_items.Keys)[index];

        public string GetConfigItemData(int index, ref int err) => new List<string>(_items.Values)[index];

        /// <summary>Removes the item at the index; 0, or 87 for an index out of range.</summary>
        public int DeleteConfigItem(int configItemIndex)
        {
            if (configItemIndex < 0 || configItemIndex >= _items.Count)
                return 87;
            _items.Remove(new List<string>(_items.Keys)[configItemIndex]);
            return 0;
        }

        /// <summary>Gives the item at the index the key and data given; 0, or 87 for an index out of range.</summary>
        public int ChangeConfigItem(int configItemIndex, string configItemKey, string configItemData)
        {
            int err = DeleteConfigItem(configItemIndex);
            if (err == 0)
                _items[configItemKey] = configItemData;
            return err;
        }

        public string GetSerializedState()
        {
            var root = new System.Xml.Linq.XElement("Config");
            foreach (var item in _items)
            {
                root.Add(new System.Xml.Linq.XElement("Item", new System.Xml.Linq.XAttribute("Key", item.Key), new System.Xml.Linq.XAttribute("Value", item.Value ?? string.Empty)));
            }
            return root.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }
    }
}
