// Stand-in for the maker's thermal-image SDK (not served): an image of the SmartView component
// model. It carries its picture, size, angle, location and child images; drawing draws the picture
// it was given. It decodes no image files.
using System.Collections.Generic;
using System.Drawing;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.SmartView.Components
{
    public partial class IsiImageLocation
    {
        /// <summary>Location as fractions (0..1) of the parent's size.</summary>
        public RectangleF LocationRel = new RectangleF(0, 0, 1, 1);
    }

    public partial class IsiImage
    {
        public string FileName { get; set; }
        public IList<IsiImage> ChildImages { get; } = new List<IsiImage>();
        public Size DrawnSize { get; set; }
        public float Angle { get; set; }
        public Image MainImage { get; set; }
        public IsiImageLocation Location { get; set; } = new IsiImageLocation();

        public IsiImageLocation GetLocation(Size topLevelDrawingSurfaceSize, bool forPrinting)
        {
            return Location;
        }

        /// <summary>Draws the picture into drawLocation, then the children at their relative locations.</summary>
        public void Draw(Graphics g, Rectangle drawLocation, Size topLevelSize, bool forPrinting, float angle, IsiImage parentImage)
        {
            if (MainImage != null)
            {
                g.DrawImage(MainImage, drawLocation);
            }
            foreach (IsiImage child in ChildImages)
            {
                RectangleF rel = child.GetLocation(topLevelSize, forPrinting).LocationRel;
                Rectangle r = new Rectangle(drawLocation.X + (int)(rel.X * drawLocation.Width), drawLocation.Y + (int)(rel.Y * drawLocation.Height),
                    (int)(rel.Width * drawLocation.Width), (int)(rel.Height * drawLocation.Height));
                child.Draw(g, r, topLevelSize, forPrinting, child.Angle, this);
            }
        }

        public Bitmap GetCompositeBitmap()
        {
            Size size = DrawnSize.IsEmpty && MainImage != null ? MainImage.Size : DrawnSize;
            Bitmap bitmap = new Bitmap(System.Math.Max(1, size.Width), System.Math.Max(1, size.Height));
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Draw(g, new Rectangle(Point.Empty, bitmap.Size), bitmap.Size, false, Angle, null);
            }
            return bitmap;
        }
    }

    public partial class Marker
    {
        public bool DisplayAverageOnLabel { get; set; }
        public bool DisplayMaxOnLabel { get; set; }
        public bool DisplayMinOnLabel { get; set; }
    }

    public partial class MarkerRadiometric : Marker
    {
        public TemperatureUnit TemperatureUnit { get; set; }
    }

    public partial class MarkerPoint : MarkerRadiometric
    {
        public bool DisplayTemperatureOnLabel { get; set; }
    }

    public partial class MarkerShape : MarkerRadiometric
    {
    }

    /// <summary>Keeps the images loaded by file name until they are unloaded.</summary>
    public static partial class ImageLoader
    {
        private static readonly Dictionary<string, IsiImage> _loaded = new Dictionary<string, IsiImage>();

        public static IsiImage LoadImage(string filename, object log, bool importIsiFileIfRequired)
        {
            if (!System.IO.File.Exists(filename))
            {
                throw new System.IO.FileNotFoundException(filename);
            }
            lock (_loaded)
            {
                IsiImage image;
                if (!_loaded.TryGetValue(filename, out image))
                {
                    image = new Selmetra.Thermography.SmartView.OpenAccessPlugIn.OANemesisImage { FileName = filename };
                    _loaded[filename] = image;
                }
                return image;
            }
        }

        public static void UnloadImage(string filename)
        {
            lock (_loaded)
            {
                _loaded.Remove(filename);
            }
        }

        /// <summary>IRB files are not converted by this stand-in: returns false.</summary>
        public static bool ImportIRBFile(string sourceFilename, ref string destinationFileName, object log)
        {
            return false;
        }

        public static bool ImportIRBFile(string sourceFilename, ref string destinationFileName, IDebuggingLogger log, bool showProgressBar)
        {
            return ImportIRBFile(sourceFilename, ref destinationFileName, log);
        }
    }
}

namespace Selmetra.Thermography.SmartView.OpenAccessPlugIn
{
    public partial class OANemesisImage : Selmetra.Thermography.SmartView.Components.IsiImage
    {
        public Image GetInfraredImage()
        {
            return MainImage;
        }
    }
}
