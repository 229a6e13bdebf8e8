/*
 * Shows thermal imagery in a templated control, either as live frames pushed by a bound
 * IrImageSourceModel or as a still image rebuilt from a measurement file with its markers drawn
 * in. Changing ImageSource moves the frame-event subscriptions to the new model; each thermal or
 * visible frame is queued to the UI dispatcher and written into one of two alternating
 * WriteableBitmaps shown in PART_Image or PART_VisImage. A Palette change instead reloads the
 * measurement file, fuses it into a GDI bitmap, draws markers on it and converts it for WPF.
 * Template parts must be resolved before anything reaches the screen.
 */
using Catel.IoC;
using System.IO;
using System.Windows;
using ZenmeRex.Language;
using System.Windows.Media;
using System.Drawing.Imaging;
using Selmetra.Thermography.IRAccess;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Catel.Data;
using ZenmeRex.Utils;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ZenmeRex.Services.Measurements;
using System.Drawing.Drawing2D;
using System.Drawing;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using System;
using System.Windows.Controls.Primitives;
using Image = System.Windows.Controls.Image;
using Size = System.Drawing.Size;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Palette = ZenmeRex.ModelEntities.ThermalImaging.Plugin.Palette;

namespace ThermalImaging.Plugin.Controls
{
    [TemplatePart(Name = "PART_Image", Type = typeof(Image))]
    [TemplatePart(Name = "PART_VisImage", Type = typeof(Image))]
    public class IrStreamingControl : Control
    {
        /// <summary>
        /// Resolved in OnApplyTemplate; they stay null until the template is applied, and the frame
        /// handlers drop frames while they are null.
        /// </summary>
        private Image _partImage = null;
        private Image _partVisibleImage = null;
        /// <summary>
        /// Both stay null when the parameterless constructor is used, in which case
        /// ApplyPaletteChanges returns without doing anything.
        /// </summary>
        private readonly IMeasurementService _measurementService;
        private IMeasurementDetail _measurementDetail;
        /// <summary>
        /// Location of the IR area inside the fused bitmap, refreshed on each ApplyPaletteChanges
        /// and used as the target size when marker rectangles are scaled.
        /// </summary>
        private System.Drawing.Rectangle irRectangleOnBitmap;

        #region Constructor

        /// <summary>
        /// The readonly static property fields can only be assigned in a static constructor or
        /// initializer; both change callbacks forward to instance methods.
        /// </summary>
        static IrStreamingControl()
        {
            //Register Dependency Property
            ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(IrImageSourceModel), typeof(IrStreamingControl), new PropertyMetadata(null, OnImageSourceChanged));
            PaletteProperty = DependencyProperty.Register("TestString", typeof(Palette), typeof(IrStreamingControl), new FrameworkPropertyMetadata(null, OnPaletteChanged));
            // Points the default style key at this type so the theme style for IrStreamingControl,
            // which has to supply both template parts, is applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IrStreamingControl), new FrameworkPropertyMetadata(typeof(IrStreamingControl)));
        }

        /// <summary>
        /// Resolves the measurement service through Catel's service locator, so IMeasurementService
        /// must be registered before this constructor runs.
        /// </summary>
        public IrStreamingControl(IMeasurementDetail measurementDetail)
        {
            this._measurementDetail = measurementDetail;
            this._measurementService = this.GetServiceLocator().ResolveType<IMeasurementService>();
        }

        public IrStreamingControl()
        {
            
        }


        /// <summary>
        /// Fetches the stored preview bytes for the current measurement detail, decodes them,
        /// caches the image on the detail and shows it in PART_Image; it needs both the service and
        /// an applied template.
        /// </summary>
        private void LoadImagePreview()
        {
            var binaryData = _measurementService.GetMeasurementDetailPreviewById(_measurementDetail.MeasDetailId);

            if (binaryData != null && binaryData.Length > 0)
            {
                MemoryStream stream = new MemoryStream(binaryData);
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.StreamSource = stream;
                // OnLoad decodes the whole stream during EndInit, so the finished image no longer
                // depends on the stream.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.EndInit();
                _measurementDetail.Preview = bi;
                _partImage.Source = bi;
            }
            else
            {
                // Null or zero-length data counts as a failed load and is reported through the
                // detail's error fields with a localized message rather than an exception.
                _measurementDetail.HasError = true;
                _measurementDetail.Error = LanguageLookup.GetString("ERROR_LOAD");
            }
        }
        #endregion

        /// <summary>
        /// Last IR image loaded by ApplyPaletteChanges; DrawMarkersOnBitmap reads its markers from
        /// this field, so it has to be assigned before markers are drawn.
        /// </summary>
        IRImg image = null;
        /// <summary>
        /// Apply template method
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this._partImage = (this.GetTemplateChild("PART_Image") as Image);
            // Both parts are required: a template missing either one makes the control throw
            // during template application.
            if (this._partImage == null)
            {
                throw new NullReferenceException("PART_Image");
            }
            this._partVisibleImage = (this.GetTemplateChild("PART_VisImage") as Image);
            if (this._partVisibleImage == null)
            {
                throw new NullReferenceException("PART_VisImage");
            }
        }

        #region Dependency properties

        /// <summary>
        /// Model
        /// </summary>
        public IrImageSourceModel ImageSource
        {
            get => (IrImageSourceModel)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// Palette
        /// </summary>
        public Palette Palette
        {
            get => (Palette)GetValue(PaletteProperty);
            set => SetValue(PaletteProperty, value);
        }
        #endregion

        #region Dependency property static declaration
        public static readonly DependencyProperty ImageSourceProperty;
        public static readonly DependencyProperty PaletteProperty;
        #endregion

        #region Dependency property callbacks

        /// <summary>
        /// On palette changed callback
        /// </summary>
        /// <param name="d">this</param>
        /// <param name="e">event args</param>
        private static void OnPaletteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The direct cast holds because the callback is registered only for properties owned
            // by this type.
            IrStreamingControl control = (IrStreamingControl)d;
            control.ApplyPaletteChanges();

        }


        /// <summary>
        /// Apply Palette
        /// </summary>
        public void ApplyPaletteChanges()
        {
          
            // Without a measurement detail there is no file to load, so palette changes are
            // ignored.
            if (_measurementDetail == null)
            {
                return;
            }
            var file = new IRFileExObject();
            // The measurement file is read again on every call, so each palette change costs a
            // full file load.
            var dip = file.Load(_measurementDetail.MeasFilePath, null, false);
            image = dip as IRImg;
            // Fuses the image at its own BlendingLevel into a 32-bit ARGB GDI bitmap that the
            // markers are then drawn onto.
            var bmp = image.GetFusedBitmap(-1, -1, image.BlendingLevel, false, PixelFormat.Format32bppArgb, InterpolationMode.Default, InterpolationMode.Default);
            // Captured before drawing because each marker rectangle is scaled to the size of this
            // area.
            irRectangleOnBitmap = image.IRAreaLocationOnIRBitmap;
            // Markers are drawn into the fused bitmap, which is then shown.
            DrawMarkersOnBitmap(bmp, irRectangleOnBitmap);
            // Replaces whatever live frame PART_Image was showing with the static fused image.
            _partImage.Source = Bitmap2BitmapImage(bmp);
        }

        /// <summary>
        /// Converts a GDI+ bitmap to a WPF BitmapSource by way of an HBITMAP handle.
        /// </summary>
        private BitmapSource Bitmap2BitmapImage(Bitmap bitmap)
        {
            // GetHbitmap allocates an unmanaged GDI object that the garbage collector does not
            // free; the finally block releases it with DeleteObject even if the conversion throws.
            var handle = bitmap.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty,
                                                                                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(handle);
            }
        }

        /// <summary>
        /// P/Invoke to the GDI function that frees the handle returned by GetHbitmap.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Draws the outlines of visible markers onto the fused bitmap in place; marker locations
        /// come in IR image bitmap coordinates and are scaled by ConvertToImageSpace before
        /// drawing.
        /// </summary>
        private void DrawMarkersOnBitmap(Bitmap bmp, System.Drawing.Rectangle irRectangleOnBitmap)
        {
            if (image != null)
            {
                // Markers are skipped only when the image is in PIP mode and also has an embedded
                // control image; either condition alone still lets them be drawn.
                if (!(image.PIPMode) || !(image.HasEmbeddedControlImage))
                {
                    using (var g = System.Drawing.Graphics.FromImage(bmp))
                    {
                        int cnt = 0;
                        RectangleF r = Rectangle.Empty;
                        RectangleF imageRect;
                        string debugging = string.Empty;
                        Size bmpSize = image.IRBitmapSize;

                        // Standard markers use fixed pens: rectangle and crosshair white, spot
                        // red, box blue. The rectangle check sits outside any try block, so an
                        // exception there ends the method, while the other three each swallow
                        // their own exceptions and drawing continues.
                        if (image.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_TYPE_RECTANGLE).Visible)
                        {

                            r = image.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_TYPE_RECTANGLE).GetLocationOnIRImageBitmap();
                            imageRect = ConvertToImageSpace(r, bmpSize, irRectangleOnBitmap.Size);
                            g.DrawRectangle(Pens.White, imageRect.Left, imageRect.Top, imageRect.Width, imageRect.Height);

                        }
                        try
                        {
                            if (image.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_TYPE_CROSSHAIR).Visible)
                            {

                                r = image.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_TYPE_CROSSHAIR).GetLocationOnIRImageBitmap();
                                imageRect = ConvertToImageSpace(r, bmpSize, irRectangleOnBitmap.Size);
                                // The crosshair uses the integer overload, truncating the already
                                // rounded coordinates.
                                g.DrawRectangle(Pens.White, (int)imageRect.Left, (int)imageRect.Top, (int)imageRect.Width, (int)imageRect.Height);
                                r = image.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_TYPE_CROSSHAIR).GetLocationOnIRImageBitmap();
                            }
                        }
                        catch
                        {

                        }

                        try
                        {
                            if (image.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_TYPE_SPOT).Visible)
                            {

                                r = image.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_TYPE_SPOT).GetLocationOnIRImageBitmap();
                                imageRect = ConvertToImageSpace(r, bmpSize, irRectangleOnBitmap.Size);
                                g.DrawRectangle(Pens.Red, imageRect.Left, imageRect.Top, imageRect.Width, imageRect.Height);

                            }
                        }
                        catch
                        {

                        }


                        try
                        {
                            if (image.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_TYPE_BOX).Visible)
                            {

                                r = image.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_TYPE_BOX).GetLocationOnIRImageBitmap();
                                imageRect = ConvertToImageSpace(r, bmpSize, irRectangleOnBitmap.Size);
                                g.DrawRectangle(Pens.Blue, imageRect.Left, imageRect.Top, imageRect.Width, imageRect.Height);

                            }
                        }
                        catch
                        {

                        }


                        int userDefinedMarkerCount = image.GetUserDefinedMarkerCount();
                        debugging += "\nAll user-defined marker count: " + userDefinedMarkerCount;
                        // User-defined markers are visited by index, from zero up to the count
                        // reported by the image.
                        for (cnt = 0; cnt < userDefinedMarkerCount; cnt++)
                        {
                            IRMarker m = image.GetUserDefinedMarkerByIndex(cnt);
                            if (m.Visible)
                            {
                                string aaa = string.Empty;
                                bool bShow = false;
                                // Only circle, isotherm sphere and ellipse set bShow, so only
                                // those are drawn, as their bounding rectangle; line and polygon
                                // markers and any other type are left off the bitmap.
                                switch (m.Type)
                                {
                                    case IR_MARKER_TYPE.IR_MARKER_TYPE_LINE:
                                        aaa = "line under construction";

                                        break;

                                    case IR_MARKER_TYPE.IR_MARKER_TYPE_CIRCLE:
                                    case IR_MARKER_TYPE.IR_MARKER_TYPE_ISOTHERM_SPHERE:
                                    case IR_MARKER_TYPE.IR_MARKER_TYPE_ELLIPSE:
                                        aaa = "ellipse under construction";
                                        r = m.GetLocationOnIRImageBitmap();
                                        bShow = true;
                                        break;

                                    case IR_MARKER_TYPE.IR_MARKER_TYPE_POLYGON:
                                        aaa = "polygon under construction";
                                        break;

                                }

                                if (bShow)
                                {
                                    imageRect = ConvertToImageSpace(r, bmpSize, irRectangleOnBitmap.Size);
                                    // Draws gray, then white, then gray outlines: the first starts
                                    // one pixel up and to the left of the marker, the second on
                                    // it, and the third one pixel down and to the right.
                                    g.DrawRectangle(Pens.Gray, (int)imageRect.Left - 1, (int)imageRect.Top - 1, (int)imageRect.Width + 1, (int)imageRect.Height + 1);
                                    g.DrawRectangle(Pens.White, (int)imageRect.Left, (int)imageRect.Top, (int)imageRect.Width, (int)imageRect.Height);
                                    g.DrawRectangle(Pens.Gray, (int)imageRect.Left + 1, (int)imageRect.Top + 1, (int)imageRect.Width - 1, (int)imageRect.Height - 1);
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales a rectangle by ratios of newImageSize to originalImageSize; a zero dimension in
        /// originalImageSize gives Infinity or NaN from float division rather than an exception.
        /// </summary>
        private RectangleF ConvertToImageSpace(RectangleF originalCoordinates,
            Size originalImageSize, Size newImageSize)
        {
            float x = originalCoordinates.Left;
            float y = originalCoordinates.Top;
            float width = originalCoordinates.Width;
            float height = originalCoordinates.Height;

            x = ((float)newImageSize.Width / originalImageSize.Width) * x;
            y = ((float)newImageSize.Width / originalImageSize.Width) * y;
            width = ((float)newImageSize.Height / originalImageSize.Height) * width;
            height = ((float)newImageSize.Height / originalImageSize.Height) * height;

            // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
            return new RectangleF((float)Math.Round(x), (float)Math.Round(y), (float)Math.Round(width), (float)Math.Round(height));
        }
        /// <summary>
        /// Moves both frame subscriptions from the old model to the new one, so only the currently
        /// bound model drives rendering and a replaced model no longer calls into this control.
        /// </summary>
        private static void OnImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Dependency objects of any other type are ignored.
            if (!(d is IrStreamingControl @this))
            {
                return;
            }
            if(e.OldValue is IrImageSourceModel irImageSourceModel)
            {
                irImageSourceModel.RenderFrameReceived -= @this.OnRenderFrameReceived;
                irImageSourceModel.RenderVisibleFrameReceived -= @this.OnRenderVisibleFrameReceived;
            }
            if(e.NewValue is IrImageSourceModel irImageSourceModel2)
            {
                irImageSourceModel2.RenderFrameReceived += @this.OnRenderFrameReceived;
                irImageSourceModel2.RenderVisibleFrameReceived += @this.OnRenderVisibleFrameReceived;
            }
        }

        #region Render thermal frame

        /// <summary>
        /// Frames with null pixel data are dropped; otherwise rendering is queued asynchronously on
        /// PART_Image's dispatcher, so the handler can be raised from any thread and returns before
        /// the frame is drawn.
        /// </summary>
        private void OnRenderFrameReceived(object sender, FrameEventArgs args)
        {
            int[,] frame = args.PixelData;
            if (frame == null)
            {
                return;
            }
            // Frames that arrive before the template is applied are discarded.
            if (this._partImage != null)
            {
                this._partImage.Dispatcher.BeginInvoke(new Action(delegate
                {
                    this.RenderFrame(frame);
                }), Array.Empty<object>());
            }
        }




        /// <summary>
        /// Double buffers to prevent flicker
        /// Note: this is not that effective without UI hardware acceleration being disabled 
        /// since each buffer is uploaded to the GPU so the upload just moved 1 frame later.
        /// </summary>
        int _bufferID = 0;
        /// <summary>
        /// Both buffers are recreated whenever the frame size changes, and _bufferID picks which
        /// one is written next.
        /// </summary>
        WriteableBitmap _buffer0 = null;
        WriteableBitmap _buffer1 = null;

        /// <summary>
        /// Render frame method
        /// </summary>
        /// <param name="frame">frame data</param>
        private unsafe void RenderFrame(int[,] frame)
        {
            // The first array dimension is x and the second is y, so an int[320,240] frame gives a
            // bitmap 320 pixels wide and 240 high.
            int width = frame.GetLength(0);
            int height = frame.GetLength(1);

            // validate double buffers, regenerating if needed
            if (_buffer0 != null && (width != _buffer0.Width || height != _buffer0.Height))
                _buffer0 = null;
            // At 96 DPI a WriteableBitmap's Width and Height in device-independent units equal its
            // pixel counts, so comparing them with the frame size detects a change in resolution.
            if (_buffer1 != null && (width != _buffer1.Width || height != _buffer1.Height))
                _buffer1 = null;
            if (_buffer0 == null)
                _buffer0 = new WriteableBitmap(width, height, 96.0, 96.0, PixelFormats.Bgra32, null);
            if (_buffer1 == null)
                _buffer1 = new WriteableBitmap(width, height, 96.0, 96.0, PixelFormats.Bgra32, null);

            // Select next buffer
            WriteableBitmap bmp = null;
            // Alternates between the buffers: with _bufferID 0 the call writes _buffer0 and sets
            // the id to 1, and the next call writes _buffer1 and sets it back to 0.
            switch (_bufferID)
            {
                case 0: bmp = _buffer0; _bufferID = 1; break;
                case 1: bmp = _buffer1; _bufferID = 0; break;
            }

            // Bgra32 has 32 bits per pixel, so this is 4 bytes.
            int pixelSize = bmp.Format.BitsPerPixel / 8;

            // set alpha
            int alpha = (int)this.ImageSource.BlendingLevel;
            // Until a visible frame has been rendered, the thermal image is drawn fully opaque;
            // after that its alpha is the model's BlendingLevel truncated to an int.
            if (_visBuffer0 == null)
                alpha = 255;
            // Moves the alpha into the top byte: a BlendingLevel of 128 gives 0x80000000, which is
            // negative as an int but ORs in as the correct bit pattern.
            alpha = alpha << 24;

            // Render and copy all pixels
            bmp.Lock();
            for (int y = 0; y < height; y++)
            {
                // Each row starts at BackBuffer plus the row index times the stride, because rows
                // can be padded beyond width times 4 bytes.
                int bufferPtr = (int)bmp.BackBuffer + (y * bmp.BackBufferStride);
                for (int x = 0; x < width; x++)
                {
                    int temp = frame[x, y];
                    // Keeps the low 24 color bits and replaces the top byte with the chosen alpha;
                    // stored little-endian, 0x80FF0000 lands as the bytes B=00, G=00, R=FF, A=80,
                    // a half-transparent red in Bgra32.
                    temp = temp & 0x00FFFFFF;
                    temp = temp | alpha;
                    *((int*)bufferPtr) = temp;
                    bufferPtr = bufferPtr + pixelSize;
                }
            }
            // Marks the whole frame as changed; the new pixels reach the displayed image only
            // after Unlock.
            bmp.AddDirtyRect(new Int32Rect(0, 0, width, height));
            bmp.Unlock();

            // Setup for the next frame
            this._partImage.Source = bmp;
        }

        #endregion

        #region Render Visible frames

        /// <summary>
        /// Follows the same drop and dispatch rules as the thermal handler, but targets
        /// PART_VisImage.
        /// </summary>
        private void OnRenderVisibleFrameReceived(object sender, VisibleFrameEventArgs args)
        {
            int[,] frame = args.PixelData;
            if (frame == null)
            {
                return;
            }
            if (this._partVisibleImage != null)
            {
                this._partVisibleImage.Dispatcher.BeginInvoke(new Action(delegate
                {
                    this.RenderVisibleFrame(frame);
                }), Array.Empty<object>());
            }
        }

        /// <summary>
        /// Separate double buffers for visible frames; RenderFrame also checks _visBuffer0 to tell
        /// whether any visible frame has arrived yet.
        /// </summary>
        int _visBufferID = 0;
        WriteableBitmap _visBuffer0 = null;
        WriteableBitmap _visBuffer1 = null;

        private unsafe void RenderVisibleFrame(int[,] frame)
        {
            int width = frame.GetLength(0);
            int height = frame.GetLength(1);

            // validate double buffers, regenerating if needed
            if (_visBuffer0 != null && (!_visBuffer0.Width.NearlyEqual(width) || !_visBuffer0.Height.NearlyEqual(height)))
                _visBuffer0 = null;
            // A buffer whose size fails the NearlyEqual comparison with the frame is discarded and
            // recreated at the new size.
            if (_visBuffer1 != null && (!_visBuffer1.Width.NearlyEqual(width) || !_visBuffer1.Height.NearlyEqual(height)))
                _visBuffer1 = null;
            if (_visBuffer0 == null)
                _visBuffer0 = new WriteableBitmap(width, height, 96.0, 96.0, PixelFormats.Bgra32, null);
            if (_visBuffer1 == null)
                _visBuffer1 = new WriteableBitmap(width, height, 96.0, 96.0, PixelFormats.Bgra32, null);

            // Select next buffer
            WriteableBitmap bmp = null;
            // Uses the same alternating selection as the thermal buffers, with its own counter.
            switch (_visBufferID)
            {
                case 0: bmp = _visBuffer0; _visBufferID = 1; break;
                case 1: bmp = _visBuffer1; _visBufferID = 0; break;
            }

            int pixelSize = bmp.Format.BitsPerPixel / 8;

            // Render and copy all pixels
            bmp.Lock();
            for (int y = 0; y < height; y++)
            {
                int bufferPtr = (int)bmp.BackBuffer + (y * bmp.BackBufferStride);
                for (int x = 0; x < width; x++)
                {
                    *((int*)bufferPtr) = frame[x, y];
                    // Source values are copied unchanged, so their top byte becomes the Bgra32
                    // alpha directly and no blending level is applied.
                    bufferPtr = bufferPtr + pixelSize;
                }
            }
            bmp.AddDirtyRect(new Int32Rect(0, 0, width, height));
            bmp.Unlock();

            // Setup for the next frame
            this._partVisibleImage.Source = bmp;
        }

        #endregion

    }
}
#endregion
