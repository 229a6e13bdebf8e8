/*
 * A single canvas element: its position, size, colour, kind and payload in Data, plus flags for
 * moving, resizing and default status. Setting Data or GraphicDecorator raises PropertyChanged so
 * bound views redraw. SyncSettings copies an ImageBrush payload into Bytes as a byte array.
 * Nothing else in the class reads Bytes.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Catel.Windows.Media;
using TemplateCreationLibrary;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class GraphicObject : ITemplateGraphic, IGraphic
    {
        private object _data = null;
        /// <summary>
        /// Starts at 3. When this graphic's tag is the page footer, GetReportInfo exports this
        /// value as the page's FooterType.
        /// </summary>
        public int Flag { get; set; } = 3;
        public string Tag { get; set; }
        public bool CanResize { get; set; } = true;
        public bool CanMove { get; set; } = true;
        public object Data
        {
            get { return _data; }
            // The notification names the property "Data", so bindings to Data refresh. Assigning
            // the same object again still raises it.
            set { _data = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Data")); }
        }

        public double Height { get; set; }
        public int Size { get; set; }
        public Point Start { get; set; }
        public Color StrokeColor { get; set; }
        public GraphiType Type { get; set; }
        public double Width { get; set; }
        public bool IsDefault { get; set; }
        public IEnumerable<string> Attachment { get; set; }
        public SelctionInfo Info { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public byte[] Bytes { get; set; }

        ITextDecorator _textdecorator = null;
        public ITextDecorator GraphicDecorator
        {
            get { return _textdecorator; }
            set { _textdecorator = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GraphicDecorator")); }
        }

        public void SyncSettings()
        {
            // Only an ImageBrush payload is converted. For text, divider or any other data, Bytes
            // keeps its previous value.
            if (Data != null && Data is ImageBrush)
                Bytes = ConvertToBytes((Data as ImageBrush).ImageSource);
        }

        public static byte[] ConvertToBytes(ImageSource bitmapImage)
        {
            using (var ms = new MemoryStream())
            {
                // The ImageSource is cast with "as BitmapSource" and wrapped in a WriteableBitmap.
                // Catel's ConvertImageSourceToByteArray extension then produces the returned
                // bytes.
                return new WriteableBitmap(bitmapImage as BitmapSource).ConvertImageSourceToByteArray();
            }
        }
    }
}
