// Stand-in for DevExpress.XtraReports.UI (DevExpress not served): the report members the desktop's
// report editor calls - finding controls by name, paper kind, unit and watermark, batched updates,
// detail report bands and fitting a label to its text.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;

namespace DevExpress.XtraReports.UI
{
    public enum ReportUnit
    {
        HundredthsOfAnInch,
        TenthsOfAMillimeter,
        Pixels
    }

    public partial class XRWatermark : Watermark
    {
    }

    public partial class XRControl
    {
        public bool Visible { get; set; } = true;

        /// <summary>The band the control stands in, found through the report's control tree.</summary>
        public Band Band { get; internal set; }
    }

    public partial class XRPictureBox
    {
        public ImageSource ImageSource { get; set; }

        public ImageAlignment ImageAlignment { get; set; }

        public ImageSizeMode Sizing { get; set; }
    }

    public partial class DetailReportBand : Band
    {
        public int Level { get; set; }
    }

    public partial class XtraReport
    {
        public PaperKind PaperKind { get; set; } = PaperKind.A4;

        public ReportUnit ReportUnit { get; set; }

        public XRWatermark Watermark { get; } = new XRWatermark();

        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }

        /// <summary>Every control of type T in the bands, each with its Band set.</summary>
        public IEnumerable<T> AllControls<T>() where T : XRControl
        {
            return Descendants().OfType<T>();
        }

        /// <summary>The control with that name, searched in the bands and, if nested, in their controls.</summary>
        public XRControl FindControl(string name, bool nested)
        {
            var candidates = nested ? Descendants() : Bands.SelectMany(b => b.Controls);
            return candidates.FirstOrDefault(c => c.Name == name);
        }

        private IEnumerable<XRControl> Descendants()
        {
            foreach (var band in Bands)
            {
                foreach (var control in Descendants(band.Controls, band))
                {
                    yield return control;
                }
            }
        }

        private static IEnumerable<XRControl> Descendants(IEnumerable<XRControl> controls, Band band)
        {
            foreach (var control in controls)
            {
                control.Band = band;
                yield return control;
                foreach (var child in Descendants(control.Controls, band))
                {
                    yield return child;
                }
            }
        }
    }

    public static partial class BestSizeEstimator
    {
        /// <summary>The size the label needs to show the text in its font within its width.</summary>
        public static SizeF GetBoundsToFitText(XRLabel label, string text)
        {
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                var font = label.Font ?? SystemFonts.DefaultFont;
                int width = label.SizeF.Width > 0 ? (int)label.SizeF.Width : int.MaxValue;
                return graphics.MeasureString(text ?? string.Empty, font, width);
            }
        }
    }
}

namespace DevExpress.XtraReports.Parameters
{
    public partial class Parameter
    {
        /// <summary>For a multi-value parameter, take every look-up value.</summary>
        public bool SelectAllValues { get; set; }
    }
}

namespace DevExpress.XtraPrinting
{
    public partial class DocxExportOptions
    {
        public bool KeepRowHeight { get; set; } = true;

        public bool AllowFloatingPictures { get; set; }
    }
}
