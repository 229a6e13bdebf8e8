// Stand-in for the maker's SmartView SDK (not served): the image, marker, palette, annotation and
// reference-image parts the thermal-imaging plug-in (024) uses. They keep the values they are given;
// positions and colours are worked out from the image's own size, range and temperatures.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.SmartView.Components
{
    public partial class IsiImageLocation
    {
        public IsiImageLocation()
        {
        }

        public IsiImageLocation(RectangleF locationRel, RectangleF locationAbs)
        {
            LocationRel = locationRel;
            LocationAbs = locationAbs;
        }

        /// <summary>Location in pixels of the drawing surface.</summary>
        public RectangleF LocationAbs;
    }

    public partial class IsiImage
    {
        /// <summary>Set when the image was changed and not saved.</summary>
        public bool Dirty { get; set; }

        public void RotateImageTo(float angle)
        {
            Angle = angle;
        }

        /// <summary>The point of the image (as fractions 0..1 of its size) under a point of the surface it is drawn on.</summary>
        public PointF GetImagePointFromMousePoint(Point mousePoint, Rectangle drawRectangle)
        {
            if (drawRectangle.Width == 0 || drawRectangle.Height == 0)
            {
                return PointF.Empty;
            }
            return new PointF((mousePoint.X - drawRectangle.X) / (float)drawRectangle.Width, (mousePoint.Y - drawRectangle.Y) / (float)drawRectangle.Height);
        }

        /// <summary>Releases the picture and the loaded object; errors while doing so are ignored.</summary>
        public void SafeDispose()
        {
            try
            {
                MainImage?.Dispose();
                LoadableObject?.Dispose();
            }
            catch (Exception)
            {
            }
            MainImage = null;
            LoadableObject = null;
        }

        public partial class TemperatureAlarm
        {
            public Color IsothermColor { get; set; } = Color.Red;
            public Temperature MinThreshold { get; } = new Temperature();
            public Temperature MaxThreshold { get; } = new Temperature();
            public TemperatureRange ThresholdValues => new TemperatureRange(MinThreshold, MaxThreshold);
        }
    }

    public partial class PointFCollection
    {
        public PointF Item(int index) => this[index];
    }

    /// <summary>Emissivity of common materials, as "name (factor)".</summary>
    public static partial class Emissivity
    {
        public static IEnumerable<string> Materials { get; } = new[]
        {
            "Aluminium, oxidised (0.30)", "Asphalt (0.95)", "Brick (0.93)", "Concrete (0.92)", "Copper, oxidised (0.78)",
            "Glass (0.92)", "Paint (0.94)", "Plastic (0.94)", "Rubber (0.95)", "Steel, oxidised (0.79)", "Water (0.96)", "Wood (0.94)"
        };
    }

    public partial interface IEmissivity
    {
        double? Emissivity { get; set; }
        double? Transmission { get; set; }
        Temperature BackgroundTemp { get; }
    }

    public partial interface IRadiometricPalette
    {
        bool SupportsUltracontrast { get; }
        PaletteSaturationType SaturationColorType { get; set; }
        Color SaturationColorLow { get; set; }
        Color SaturationColorHigh { get; set; }
        TemperatureRange Range { get; }
        Color GetColorFromTemp(Temperature temperature);
    }

    public partial interface IFusion
    {
        int Alpha { get; set; }
        Image GetViewSettingsImage();
    }

    public partial interface IMarkers
    {
        IEnumerable<SensorTemperaturePoint> GetAllSensorTemperatures(int frameIndex, MarkerRadiometric marker, ref Size sensorSize);
    }

    public partial interface IReferenceImage
    {
        bool Permanent { get; }
    }

    public partial class ReferenceImageFromFile : IReferenceImage
    {
        private IsiImage _isiImage;

        public ReferenceImageFromFile()
        {
        }

        public ReferenceImageFromFile(string filename)
        {
            Filename = filename;
        }

        public string Label { get; set; }
        public string Description { get; set; }

        /// <summary>A picture added from a file can be removed again.</summary>
        public bool Permanent => false;

        public Image Image => IsiImage.MainImage;

        public IsiImage IsiImage => _isiImage ?? (_isiImage = new IsiImage
        {
            FileName = Filename,
            MainImage = File.Exists(Filename) ? Image.FromFile(Filename) : null
        });
    }

    public partial class AnnotationItem
    {
        public string Text { get; set; }
        public bool IsChecked { get; set; }
    }

    public partial class AnnotationItemCollection : List<AnnotationItem>
    {
        public AnnotationItem Item(int index) => this[index];
    }

    public partial class AnnotationCategory
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public AnnotationItemCollection AnnotationItems { get; } = new AnnotationItemCollection();
    }

    public partial class Annotations
    {
        private string _parsedXml;
        private List<AnnotationCategory> _categories = new List<AnnotationCategory>();

        /// <summary>The categories the annotation XML holds ("anncat" elements with "it" items).</summary>
        public List<AnnotationCategory> Categories
        {
            get
            {
                if (Xml != _parsedXml)
                {
                    _parsedXml = Xml;
                    _categories = string.IsNullOrEmpty(Xml) ? new List<AnnotationCategory>()
                        : XElement.Parse(Xml).Elements("anncat").Select(element =>
                        {
                            var category = new AnnotationCategory { Name = (string)element.Attribute("name"), Type = (string)element.Attribute("type") };
                            category.AnnotationItems.AddRange(element.Elements("it").Select(it => new AnnotationItem
                            {
                                Text = it.Value,
                                IsChecked = string.Equals((string)it.Attribute("checked"), "true", StringComparison.OrdinalIgnoreCase)
                            }));
                            return category;
                        }).ToList();
                }
                return _categories;
            }
        }
    }
}

namespace Selmetra.Thermography.SmartView.OpenAccessPlugIn
{
    using Selmetra.Thermography.SmartView.Components;

    public partial class OANemesisImage : IEmissivity
    {
        public bool SupportsUltracontrast { get; set; }
        public PaletteSaturationType SaturationColorType { get => IrPalette.SaturationColorType; set => IrPalette.SaturationColorType = value; }
        public Color SaturationColorLow { get; set; } = Color.Black;
        public Color SaturationColorHigh { get; set; } = Color.White;
        public TemperatureRange Range => IrPalette.Range ?? (IrPalette.Range = new TemperatureRange(new Temperature(), new Temperature()));
        public int Alpha { get; set; }

        /// <summary>Grey level of the temperature within the palette range: black at the low end, white at the high end.</summary>
        public Color GetColorFromTemp(Temperature temperature)
        {
            double span = Range.Max.Celsius - Range.Min.Celsius;
            double fraction = span <= 0 ? 0 : (temperature.Celsius - Range.Min.Celsius) / span;
            int level = (int)Math.Round(255 * Math.Max(0, Math.Min(1, fraction)));
            return Color.FromArgb(level, level, level);
        }

        public Image GetViewSettingsImage()
        {
            return GetCompositeBitmap();
        }

        /// <summary>The sensor points the marker covers: along its line for a line marker, inside its area otherwise.</summary>
        public IEnumerable<SensorTemperaturePoint> GetAllSensorTemperatures(int frameIndex, MarkerRadiometric marker, ref Size sensorSize)
        {
            Size size;
            var all = GetAllSensorTemperatures(frameIndex, out size).ToList();
            sensorSize = size;
            if (marker == null || size.Width == 0 || size.Height == 0)
            {
                return all;
            }
            RectangleF rel = marker.Location.LocationRel;
            if (marker is MarkerLine)
            {
                var x0 = rel.Left * size.Width; var y0 = rel.Top * size.Height;
                var x1 = rel.Right * size.Width; var y1 = rel.Bottom * size.Height;
                int steps = (int)Math.Max(1, Math.Ceiling(Math.Max(Math.Abs(x1 - x0), Math.Abs(y1 - y0))));
                return Enumerable.Range(0, steps + 1)
                    .Select(i => all.FirstOrDefault(p => p.X == (int)(x0 + (x1 - x0) * i / steps) && p.Y == (int)(y0 + (y1 - y0) * i / steps)))
                    .Where(p => p != null).Distinct().ToList();
            }
            return all.Where(p => p.X >= rel.Left * size.Width && p.X <= rel.Right * size.Width
                && p.Y >= rel.Top * size.Height && p.Y <= rel.Bottom * size.Height).ToList();
        }
    }
}
