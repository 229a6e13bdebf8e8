// Stand-in for the DevExpress printing system (DevExpress not served): the page settings, margins
// and watermark a preview edits, the build and print events, and the fields edited in place.
// CreateDocument raises the build events; no preview prints or edits here, so the others stay quiet.
using System;
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraPrinting.Drawing;

namespace DevExpress.XtraPrinting
{
    public partial class PrintingSystemBase
    {
        public event EventHandler BeforeBuildPages;

        public event EventHandler AfterBuildPages;

        public event PrintDocumentEventHandler StartPrint;

        public event EventHandler EndPrint;

        public event EditingFieldEventHandler EditingFieldChanged;

        public Watermark Watermark { get; } = new Watermark();

        public XtraPageSettingsBase PageSettings { get; } = new XtraPageSettingsBase();

        public Margins PageMargins
        {
            get { return PageSettings.Margins; }
        }

        internal void RaiseBeforeBuildPages()
        {
            BeforeBuildPages?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseAfterBuildPages()
        {
            AfterBuildPages?.Invoke(this, EventArgs.Empty);
        }
    }

    public partial class XtraPageSettingsBase
    {
        public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);

        public PaperKind PaperKind { get; set; } = PaperKind.A4;
    }

    public delegate void PrintDocumentEventHandler(object sender, PrintDocumentEventArgs e);

    public partial class PrintDocumentEventArgs : EventArgs
    {
    }

    public delegate void EditingFieldEventHandler(object sender, EditingFieldEventArgs e);

    public partial class EditingFieldEventArgs : EventArgs
    {
        public EditingFieldEventArgs(EditingField editingField)
        {
            EditingField = editingField;
        }

        public EditingField EditingField { get; }
    }

    /// <summary>A field of a preview document the user can edit in place, by its ID.</summary>
    public partial class EditingField
    {
        public string ID { get; set; }

        public object EditValue { get; set; }
    }

    public partial class TextEditingField : EditingField
    {
    }

    public partial class ImageEditingField : EditingField
    {
        public ImageSource ImageSource { get; set; }

        public ImageAlignment ImageAlignment { get; set; }

        public ImageSizeMode ImageSizeMode { get; set; }
    }

    public partial class ImageSource
    {
    }

    public enum ImageAlignment
    {
        Default,
        TopLeft,
        MiddleCenter,
        BottomRight
    }

    public enum ImageSizeMode
    {
        Normal,
        StretchImage,
        ZoomImage,
        Squeeze
    }

    /// <summary>Converts a length between graphics units (1 document unit = 1/300 inch).</summary>
    public static partial class GraphicsUnitConverter
    {
        public static float Convert(float value, GraphicsUnit fromUnit, GraphicsUnit toUnit)
        {
            return value * UnitsPerInch(toUnit) / UnitsPerInch(fromUnit);
        }

        private static float UnitsPerInch(GraphicsUnit unit)
        {
            switch (unit)
            {
                case GraphicsUnit.Inch:
                    return 1f;
                case GraphicsUnit.Millimeter:
                    return 25.4f;
                case GraphicsUnit.Point:
                    return 72f;
                case GraphicsUnit.Document:
                    return 300f;
                default:
                    return 96f;
            }
        }
    }
}

namespace DevExpress.XtraPrinting.Drawing
{
    /// <summary>The text watermark of a document's pages.</summary>
    public partial class Watermark
    {
        public string Text { get; set; }

        public void CopyFrom(Watermark watermark)
        {
            Text = watermark.Text;
        }
    }
}

namespace DevExpress.XtraPrinting.Native
{
    public static partial class ProcessLaunchHelper
    {
        /// <summary>Opens the exported file with the program the system gives its type.</summary>
        public static void StartConfirmed(string fileName)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileName) { UseShellExecute = true });
        }
    }
}
