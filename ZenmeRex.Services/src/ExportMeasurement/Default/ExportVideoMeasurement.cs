/*
 * Exports frames of a loaded infrared movie measurement in three forms: an AVI video, one image
 * file per frame, or one comma-separated temperature text file per frame. InitializeData must run
 * first. It loads the measurement file through the data access layer, builds the movie display and
 * its frame map, and records the overlay image size that later sets every display rectangle. The
 * range exports turn 1-based frame numbers into 0-based indices, report progress through a
 * callback, and stop after the current frame once CloseOnCancel is set. Video export writes
 * numbered JPEG frames to a temp folder, runs ffmpeg.exe to encode them, then deletes the folder;
 * Dispose unloads the loaded image.
 */
using Catel.IoC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Text;
using System.Threading;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using System.Windows.Media.Imaging;
using ZenmeRex.ModelEntities;
using ZenmeRex.Language;
using System.Linq;
using System.Drawing.Drawing2D;
using Selmetra.Thermography.IRAccess.Utilities;
using ProtocolBuffers = Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace ZenmeRex.Services.ExportMeasurement.Default
{
    // ReSharper disable once InconsistentNaming
    public class ExportVideoMeasurement : IExportVideoMeasurement, IDisposable
    {
        #region Fields

        /// <summary>
        /// Temp Directory for Temporary Avi Export Storage
        /// </summary>
        private string _tempDirectory = FileUtils.GetDocumentSavePath(string.Empty) + TEMP_FOLDER;

        /// <summary>
        ///  width of display selection window
        /// </summary>
        private int _width = 640;

        /// <summary>
        /// height of display selection window
        /// </summary>
        private int _height = 480;

        /// <summary>
        /// Jpeg image format
        /// </summary>
        private const string TEMP_IMAGE_FORMAT = ".jpg";
        /// <summary>
        /// temp file name mix string
        /// </summary>
        private const string MIX = "\\MIX_";
        /// <summary>
        /// FFmpeg Executable Name
        /// </summary>
        private const string FFMPEG_EXE = "ffmpeg.exe";
        /// <summary>
        /// Global Export To Video Temp Folder Name
        /// </summary>
        private const string TEMP_FOLDER = "\\ExportAvi";

        /// <summary>
        /// Milisecond value for 1 second
        /// </summary>
        private const double THOUSAND = 1000.0;

        /// <summary>
        /// String Builder for Various Temp Paths
        /// </summary>
        private StringBuilder _tempPathCreator = new StringBuilder();
        /// <summary>
        /// Resolved in the constructor and read by ConvertTemperature, which picks the unit shown
        /// in the data file header and the marker column suffixes; the temperature values
        /// themselves use _temperatureUnit from InitializeData.
        /// </summary>
        private readonly ISettingsManager _settingsManager;
        #endregion

        #region Methods



        /// <summary>
        /// Writes a Frame to the _tempDirectory, used by ExportIs3ToAvi
        /// </summary>
        /// <param name="img">The Frame to write</param>
        /// <param name="frameCount">The Frame Number</param>
        private void WriteFrame(Bitmap img, int frameCount)
        {
            // The shared builder is cleared so each path starts fresh. Frame 3 gives "<temp
            // folder>\MIX_3.jpg", which matches the MIX_%d.jpg pattern that MakeAvi passes to
            // ffmpeg, so frames must be numbered consecutively.
            _tempPathCreator.Clear();
            _tempPathCreator.Append(_tempDirectory);
            _tempPathCreator.Append(MIX);
            _tempPathCreator.Append(frameCount);
            _tempPathCreator.Append(TEMP_IMAGE_FORMAT);
            img.Save(_tempPathCreator.ToString(), ImageFormat.Jpeg);
        }

        /// <summary>
        /// Returns the millisecond reading of a 0-based frame from the frame map. On any exception,
        /// such as an index outside the map, it logs and returns 0.
        /// </summary>
        private int GetMS(int frame)
        {
            var ms = 0;
            try
            {
                // _frameMapEntry is filled by InitializeData, so calling this before that method
                // lands in the catch.
                ms = _frameMapEntry[frame].GetMSReading();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetMS issue in Export Video ", ex);
            }
            return ms;


        }

        /// <summary>
        /// Creates the Avi 
        /// </summary>
        private void MakeAvi()
        {
            // The rate is 1000 divided by the mean milliseconds per frame over the whole movie's
            // frame map, whatever range was exported. For example, 100 frames with readings 0 and
            // 4950 give 4950 / 100 = 49.5 ms per frame, so the rate is 1000 / 49.5 ≈ 20.2 fps.
            double frameFrq = 1;
            frameFrq = THOUSAND /
                                   (((double)(GetMS(MaximumFrameNumber - 1) - GetMS(0))) / MaximumFrameNumber);

            var exeProcess = new Process();
            // ffmpeg.exe is expected in the same directory as the entry assembly.
            var currentLoc = Assembly.GetEntryAssembly().Location;
            var fileDir = Path.GetDirectoryName(currentLoc);
            exeProcess.StartInfo.FileName = Path.Combine(fileDir, FFMPEG_EXE);
            double frameFrqDouble = 20;
            // The rounding precision depends on both the culture and the UI culture names. The
            // step below keeps only one decimal digit in either case.
            if (System.Globalization.CultureInfo.CurrentCulture.Name == "en-US" && System.Globalization.CultureInfo.CurrentUICulture.Name == "en-US")
            {
                frameFrqDouble = Math.Round(frameFrq, 3);
            }
            else
            {
                frameFrqDouble = Math.Round(frameFrq, 1);
            }
            // Only one decimal digit of the rate is kept for the ffmpeg argument, built by hand so
            // the decimal mark is always a period whatever the culture. For example, 20.25 rounded
            // to 20.3 gives the integer part 20 and decimalDigit 3, so the string is "20.3".
            int decimalDigit = (int)Math.Round((frameFrqDouble - (int)frameFrqDouble) * 10, 0);
            // Handles the carry when the fraction rounds up to a whole unit. For example, 20.96
            // kept to three digits gives (0.96 * 10) rounded = 10, so the digit becomes 0 and the
            // integer part becomes 21, giving "21.0".
            if (decimalDigit >= 10)
            {
                decimalDigit = 0;
                frameFrqDouble = (int)frameFrqDouble + 1;
            }
            string frameRateText = ((int)frameFrqDouble).ToString("0") + "." + decimalDigit.ToString("0");
            // -y overwrites the output, -r sets the input frame rate, image2 reads the numbered
            // JPEGs, and mpeg4 at quality 5 encodes them scaled to _width x _height into
            // _exportFullPath.
            exeProcess.StartInfo.Arguments = "-y -r " + frameRateText + " -f image2 -i \""
                + _tempDirectory + "\\MIX_%d.jpg\" -vcodec mpeg4 -q:v 5 -s "
                + _width + "x" + _height + " \"" + _exportFullPath + "\"";
            exeProcess.EnableRaisingEvents = false;
            exeProcess.StartInfo.UseShellExecute = false;
            exeProcess.StartInfo.CreateNoWindow = true;
            // After a cancel, ffmpeg is not started at all. Otherwise the calling thread is
            // blocked and polls every 500 ms until the process exits.
            if (!CloseOnCancel)
            {
                exeProcess.Start();
                while (!exeProcess.HasExited)
                {
                    Thread.Sleep(500);
                }
            }

        }

        /// <summary>
        /// Deletes all files from _tempDirectory including directory
        /// </summary>
        private void DeleteTempFiles()
        {
            // Called from the finally block of ExportIs3ToAvi, so the frame files are removed
            // whether encoding finished, failed or was cancelled.
            FileUtils.DeleteFolder(_tempDirectory);
        }
        /// <summary>
        /// Adds the frame's millisecond offset to the movie's start Timestamp and formats it in the
        /// current thread culture. If GetMS fails, the offset is 0 and the movie start time is
        /// shown.
        /// </summary>
        private string GetTimeStamp(int index)
        {
            // Create DateTime object   ;
            DateTime myDate = _iRMovieObject.Timestamp;
            TimeSpan timeToAdd = TimeSpan.FromMilliseconds(GetMS(index));
            return myDate.Add(timeToAdd).ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
        }


        /// <summary>
        /// Adds the specified timestamp to the bmap
        /// </summary>
        /// <param name="bmap">The source image</param>
        /// <param name="timeStamp">The timestamp</param>
        /// <returns>New image with timestamp</returns>
        private Image AddDateTimeStamp(Image bmap, String timeStamp)
        {
            try
            {
                // Draws on the passed image in place and returns that same object. If drawing
                // throws, the error is logged and the image is returned as it stands.
                using (var gx = Graphics.FromImage(bmap))
                {
                    using (var f = GetFont(bmap.Size))
                    {

                        var white = new SolidBrush(Color.White);
                        var black = new SolidBrush(Color.Black);
                        var stringSize = gx.MeasureString(timeStamp, f);
                        // Centres the text horizontally and puts its top 1.5 text heights above
                        // the bottom edge, which leaves half a line of margin below it.
                        int x = (int)((bmap.Width - stringSize.Width) / 2);
                        int y = (int)(bmap.Height - stringSize.Height * 1.5);
                        // Four black copies, each shifted by one pixel in a different direction,
                        // form an outline under the white text so it stays readable on light and
                        // dark pixels.
                        gx.DrawString(timeStamp, f, black, x - 1, y);
                        gx.DrawString(timeStamp, f, black, x, y - 1);
                        gx.DrawString(timeStamp, f, black, x + 1, y);
                        gx.DrawString(timeStamp, f, black, x, y + 1);
                        gx.DrawString(timeStamp, f, white, x, y);
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("AddDateTimeStamp ", ex);
            }
            return bmap;
        }

        /// <summary>
        /// Retrieve a Font for the passed Display Area
        /// </summary>
        /// <param name="drawingAreaSize">The size of the Image</param>
        /// <returns>A Font</returns>
        private Font GetFont(Size drawingAreaSize)
        {
            // The size steps up with image width. A 1280-pixel-wide image is over 1000, so it gets
            // 24; a width of exactly 640 gets the default 8. The caller owns and disposes the
            // returned font.
            var fontSize = (float)8;
            if (drawingAreaSize.Width > 2000)
            {
                fontSize = 48;
            }
            else if (drawingAreaSize.Width > 1500)
            {
                fontSize = 36;
            }
            else if (drawingAreaSize.Width > 1000)
            {
                fontSize = 24;
            }
            else if (drawingAreaSize.Width > 640)
            {
                fontSize = 16;
            }
            var font = new Font(FontFamily.GenericSansSerif, fontSize,
                            System.Drawing.FontStyle.Regular);
            return font;
        }



        /// <summary>
        /// Overlays 2 images in the size of the first
        /// </summary>
        /// <param name="bottom">The bottom Image</param>
        /// <param name="top">The top Image</param>
        /// <returns>The final image</returns>
        private Image Overlay(Image bottom, Image top)
        {
            // Both images must really be Bitmap instances or the casts throw. The top image's
            // resolution is set to the bottom's so DrawImage does not rescale it by DPI. It is
            // drawn at the origin at its own size, and the bottom bitmap is changed in place and
            // returned.
            var bottomBitmap = (Bitmap)bottom;
            var topBitmap = (Bitmap)top;
            topBitmap.SetResolution(bottom.HorizontalResolution, bottom.VerticalResolution);
            using (Graphics gr = Graphics.FromImage(bottomBitmap))
                gr.DrawImage(topBitmap, new Point(0, 0));


            return bottomBitmap;
        }

        /// <summary>
        /// Adds Temperature Data to Stream
        /// </summary>
        /// <param name="isInludeMarker">Include Marker or Not</param>
        /// ///<param name="isMarkersOnly">Include Only Markers</param>
        /// <param name="stream">Stream Writer</param>
        /// <param name="index">movie frame index</param>
        /// <param name="result2D">temperature data</param>
        private void AddTemperatureData(bool isInludeMarker,
            bool isMarkersOnly, StreamWriter stream, int index, double[,] result2D)
        {
            //if not Markers only
            if (!isMarkersOnly)
            {
                // The first row is a blank cell followed by column numbers 1 to GetLength(0). Each
                // later row starts with its row number j + 1, then the value at [i, j] for every
                // column, rounded to 2 decimals.
                stream.Write(" ,");
                for (var i = 0; i < result2D.GetLength(0); i++)
                {
                    stream.Write((i + 1).ToString() + " ,");
                }
                stream.WriteLine();
                for (var j = 0; j < result2D.GetLength(1); j++)
                {
                    stream.Write((j + 1).ToString() + ",");
                    for (var i = 0; i < result2D.GetLength(0); i++)
                    {
                        stream.Write(Math.Round(result2D[i, j], 2).ToString() + " ,");
                    }
                    stream.WriteLine();
                }

            }
            // The marker section comes after the grid, or stands alone when isMarkersOnly skips
            // the grid.
            if (isInludeMarker)
            {
                IncludeMarkers(stream, index, result2D);
            }
        }


        /// <summary>
        /// Creates Stream Writer
        /// </summary>
        /// <param name="extension">extension to file name</param>
        /// <param name="baseFile">Base file name</param>
        /// <param name="index">movie frame index</param>
        /// <returns> Returns StreamWriter</returns>
        private StreamWriter CreateStream(string extension, string baseFile, int index)
        {
            // The file name is the base plus "_" plus the 1-based frame plus the extension. For
            // example, base "run", index 0 and ".csv" give "run_1.csv"; File.Create overwrites an
            // existing file.
            var stream = new StreamWriter(File.Create(baseFile + "_" + (index + 1) + extension));
            var tempUnit = Temperature.GetUnitName(ConvertTemperature());
            var firstLine = LanguageLookup.GetString("ALL_TEMPERATURES_IN_PERCENT_1").Replace("%1", tempUnit);
            // For ".xls" output a "sep=," line comes first, so a spreadsheet program reads the
            // commas as column separators.
            if (extension == ".xls")
            {
                stream.WriteLine("sep=" + SEPARATOR);
            }
            stream.WriteLine(firstLine);
            stream.WriteLine();
            return stream;
        }


        /// <summary>
        /// Adds Included Markers to Stream
        /// </summary>
        /// <param name="stream">Stream Writer to write marker</param>
        /// <param name="index">movie frame index</param>
        /// <param name="result2D">temperature data</param>
        private void IncludeMarkers(StreamWriter stream, int index, double[,] result2D)
        {
            // Any exception while writing markers is logged and swallowed. The file then keeps
            // whatever part of the marker section was already written, and the caller goes on to
            // the next frame.
            try
            {
                var markerList = PrepareMarkersInformation();
                var temperatureScale = PrepareTemperatureSuffix();
                stream.WriteLine();
                foreach (var marker in markerList)
                {

                    // The header row is written again before each marker, not once for the whole
                    // section.
                    var line = LanguageLookup.GetString("LABEL") + SEPARATOR +
                               LanguageLookup.GetString("EMISSIVITY") + SEPARATOR +
                               LanguageLookup.GetString("BACKGROUND") + temperatureScale + SEPARATOR +
                               LanguageLookup.GetString("AVERAGE") + temperatureScale + SEPARATOR +
                               LanguageLookup.GetString("MINIMUM") + temperatureScale + SEPARATOR +
                               LanguageLookup.GetString("MAXIMUM") + temperatureScale + SEPARATOR +
                               LanguageLookup.GetString("POINTS") + temperatureScale;
                    stream.WriteLine(line);
                    // Every value ends with a separator, so AddMarkerInformation writes the Points
                    // column on the same line.
                    stream.Write(marker.Name + SEPARATOR +
                                 Math.Round(marker.GetEmissivity(), 2) + SEPARATOR +
                                 Math.Round(marker.GetBackgroundTemp(_temperatureUnit), 2) + SEPARATOR +
                                 Math.Round(marker.GetAvgTemp(index, _temperatureUnit), 2) + SEPARATOR +
                                 Math.Round(marker.GetMinTemp(index, _temperatureUnit), 2) + SEPARATOR +
                                 Math.Round(marker.GetMaxTemp(index, _temperatureUnit), 2) + SEPARATOR);
                    AddMarkerInformation(marker, stream, index, result2D);
                    stream.WriteLine();
                    stream.WriteLine();
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Issue in IncludeMarkers ", e);
            }
        }

        /// <summary>
        /// Fills the Points column according to the marker type. Rectangle, spot, ellipse and line
        /// markers get their average temperature again. Area markers get one pixel value per line,
        /// and isotherm markers get one row of pixel values per raster line. Circle markers match
        /// none of these branches, so their Points cell stays empty.
        /// </summary>
        private void AddMarkerInformation(IRMarker marker, StreamWriter stream, int index, double[,] result2D)
        {
            if (marker.Type == IR_MARKER_TYPE.IR_MARKER_RECT || marker.Type == IR_MARKER_TYPE.IR_MARKER_SPOT ||
                marker.Type == IR_MARKER_TYPE.IR_MARKER_ELLIPSE || marker.Type == IR_MARKER_TYPE.IR_MARKER_LINE)
            {
                stream.Write(Math.Round(marker.GetAvgTemp(index, _temperatureUnit), 2));
            }
            if (marker.Type == IR_MARKER_TYPE.IR_MARKER_AREA)
            {
                // GetAllSensorPoints builds a List<Point>, so this cast succeeds. The list is
                // empty when the marker has no raster.
                var areaPoints = GetAllSensorPoints(marker) as List<Point>;
                if (areaPoints == null)
                {
                    return;
                }
                foreach (var areaPoint in areaPoints)
                {
                    // After each value a run of commas starts the next line, so the next value
                    // lands back in the Points column. The last run is left dangling until the
                    // caller's WriteLine.
                    stream.WriteLine(Math.Round(result2D[areaPoint.X, areaPoint.Y], 2));
                    stream.Write(",,,,,,");
                }

            }
            if (marker.Type == IR_MARKER_TYPE.IR_MARKER_ISOTHERM)
            {
                var areaPoints = GetAllSensorPoints(marker) as List<Point>;
                if (areaPoints == null)
                {
                    return;
                }
                // First() throws on an empty point list. IncludeMarkers catches and logs that
                // exception.
                var previousY = areaPoints.First().Y;
                stream.WriteLine();
                stream.WriteLine(",,,,");
                foreach (var areaPoint in areaPoints)
                {

                    // A new output row starts whenever the raster row (Y) changes, so each
                    // spreadsheet row holds one sensor row of the isotherm.
                    if (areaPoint.Y == previousY)
                    {
                        stream.Write(Math.Round(result2D[areaPoint.X, areaPoint.Y], 2) + SEPARATOR);
                    }
                    else
                    {
                        previousY = areaPoint.Y;
                        stream.WriteLine();
                        stream.Write(Math.Round(result2D[areaPoint.X, areaPoint.Y], 2) + SEPARATOR);
                    }
                }
            }
        }
        /// <summary>
        /// Collects the visible standard spot, circle, ellipse and line markers in that order, then
        /// the visible user-defined markers in index order. Each standard marker is read for
        /// Visible without a null check.
        /// </summary>
        private List<IRMarker> PrepareMarkersInformation()
        {
            var markersList = _iRMovieObject.Markers;
            var outputList = new List<IRMarker>();
            var spotMarker = markersList.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_SPOT);
            var circleMarker = markersList.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_CIRCLE);
            var ellipseMarker = markersList.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_ELLIPSE);
            var lineMarker = markersList.GetStdMarker(IR_MARKER_TYPE.IR_MARKER_LINE);
            if (spotMarker.Visible)
            {
                outputList.Add(spotMarker);
            }
            if (circleMarker.Visible)
            {
                outputList.Add(circleMarker);
            }
            if (ellipseMarker.Visible)
            {
                outputList.Add(ellipseMarker);
            }
            if (lineMarker.Visible)
            {
                outputList.Add(lineMarker);
            }
            var count = markersList.GetUserDefinedMarkerCount();
            for (int i = 0; i < count; i++)
            {
                var marker = markersList.GetUserDefinedMarkerByIndex(i);
                if (marker.Visible)
                {
                    outputList.Add(marker);
                }
            }
            return outputList;
        }

        /// <summary>
        /// Builds the header suffix from the unit in settings. Any unit other than Celsius or
        /// Fahrenheit is labelled as Kelvin.
        /// </summary>
        private string PrepareTemperatureSuffix()
        {
            string temperatureScale;
            TemperatureUnit temperatureUnit = ConvertTemperature();
            if (temperatureUnit == TemperatureUnit.CELSIUS)
            {
                temperatureScale = " (°C)";
            }
            else if (temperatureUnit == TemperatureUnit.FAHRENHEIT)
            {
                temperatureScale = " (°F)";
            }
            else
            {
                temperatureScale = " (°K)";
            }
            return temperatureScale;
        }


        /// <summary>
        /// Walks the marker's raster for frame 0 only, whatever frame is being exported. Each
        /// raster line holds the x coordinates covered at row y, and each one becomes a point. The
        /// walk ends when MoveNext returns false or the next line is null.
        /// </summary>
        private IEnumerable<Point> GetAllSensorPoints(IRMarker marker)
        {
            var points = new List<Point>();
            var raster = marker.GetMarkerRaster(0);

            if (raster != null)
            {
                bool done;
                int y;
                var lineToRectangle = raster.GetFirstRasterLine(out y);
                do
                {
                    for (var i = 0; i < lineToRectangle.Length; i++)
                    {
                        points.Add(new Point(lineToRectangle[i], y));
                    }
                    done = !raster.MoveNext();
                    lineToRectangle = raster.GetNextRasterLine(ref y);
                    if ((lineToRectangle == null))
                    {
                        done = true;
                    }
                } while (!done);

            }
            return points;
        }

        /// <summary>
        /// Converts The Value of TemparatureUnit enum to the Corresponding Value in the Selmetra.Thermography Dll
        /// </summary>
        /// <returns>Returns the conterpart of the enum in the Selmetra.Thermography Dll</returns>
        private TemperatureUnit ConvertTemperature()
        {
            // Maps the settings enum to the imaging library's enum. Any value other than Celsius
            // or Fahrenheit maps to Kelvin.
            switch (_settingsManager.SpecifiedTemparatureUnit)
            {
                case TemparatureUnit.Celsius:
                    return TemperatureUnit.CELSIUS;
                case TemparatureUnit.Fahrenheit:
                    return TemperatureUnit.FAHRENHEIT;

                default:
                    return TemperatureUnit.KELVIN;

            }
        }

        /// <summary>
        /// Images that are not 32bpp ARGB or RGB are first redrawn onto a new 32bpp ARGB bitmap.
        /// The image is saved to "&lt;filename&gt;-tmp" and only then moved over the target, so an
        /// existing file is deleted only after the new one is written. Errors are logged and not
        /// rethrown.
        /// </summary>
        private void SaveBitmap(Image bmp, ImageFormat exportFormat, string filename)
        {
            var tempFileName = filename + "-tmp";
            if (bmp.PixelFormat != PixelFormat.Format32bppArgb && bmp.PixelFormat != PixelFormat.Format32bppRgb)
            {
                Bitmap bitmap = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(bmp, 0, 0);
                }
                bmp = bitmap;
            }
            try
            {
                bmp.Save(tempFileName, exportFormat);

                if (File.Exists(tempFileName))
                {
                    if (File.Exists(filename))
                    {
                        File.Delete(filename);
                    }

                    File.Move(tempFileName, filename);
                    File.SetCreationTime(filename, DateTime.Now);
                }
            }
            catch (Exception ex)
            {

                ZenmeRexLogger.Logger.LogException("Issue in SaveBitmap", ex);
            }
        }

        /// <summary>
        /// In PIP mode the full overlay image is the canvas. The IR bitmap at the PIP area size is
        /// drawn centred on it; for example, a 320x240 PIP on a 640x480 canvas goes at (160, 120).
        /// Otherwise the IR bitmap is rendered at the full display size. The result can be null,
        /// and callers must handle that.
        /// </summary>
        private Image ExtractImage(int index)
        {
            Image irImage;
            var displayRect = new Rectangle(0, 0, _width, _height);

            if (_iRMovieObject.PIPMode)//PIP IMAGE  
            {
                var size = _iRMovieObject.GetPIPAreaSize();
                var frames = _movie.GetOverlays(index, OverlayFrameChoice.OVERLAY_ALL_ON, displayRect,
                    _temperatureUnit);
                irImage = frames[0].OverlayImage as Bitmap;
                var irBitmap = _iRMovieObject.GetIRBitmap(index, size.Width, size.Height,
                    PixelFormat.Format32bppRgb, InterpolationMode.High);
                if (irBitmap != null)
                {
                    using (Graphics gr = Graphics.FromImage(irImage))
                        gr.DrawImage(irBitmap, new Rectangle(new Point((_width - size.Width) / 2, (_height - size.Height) / 2), new Size(size.Width, size.Height)));
                }
            }
            else//MSX IMAGE
            {
                irImage = _iRMovieObject.GetIRBitmap(index, _width, _height, PixelFormat.Format32bppRgb, InterpolationMode.High);
            }
            return irImage;
        }


        private void ExportSingleFrameToTemperatureData(bool isInludeMarker, bool isMarkersOnly,
            StreamWriter stream, int index)
        {
            var ebt = _iRMovieObject.EBT;
            double pfLow, pfHigh;
            int frameWidth, frameHeight;
            var size = _iRMovieObject.ImageInfo.ModelIRSensorSize;
            // Requests the temperature map over the whole sensor using the movie's own emissivity
            // and background temperature, with the background read in Celsius and the values in
            // _temperatureUnit. The native result is disposed once it has been copied into the 2D
            // array.
            using (var result = _iRMovieObject.GetTempMapOfIRSensor3Ex(index, true, false,
                new Rectangle(0, 0, size.Width, size.Height), ebt.GetEmissivity(), ebt.GetBackgroundTemp(TemperatureUnit.CELSIUS),
                _temperatureUnit, out pfLow,
                out pfHigh, out frameWidth, out frameHeight))
            {
                var result2D = MatrixUtilities.ConvertTo2DArray_double(result);
                AddTemperatureData(isInludeMarker, isMarkersOnly, stream, index, result2D);
            }
        }

        /// <summary>
        /// A frame with no extracted image is skipped without output. Otherwise the composed image
        /// is saved as "&lt;base&gt;_&lt;frame number&gt;&lt;extension&gt;".
        /// </summary>
        private void ExportSingleFrameAsImage(bool videoExportIncludeMarkers, bool videoExportIncludeDTStamp,
            bool videoExportIncludeTimescale, string extension, ImageFormat exportFormat, string baseFile,
            Rectangle displayRect, int index)
        {

            var irImage = ExtractImage(index);
            if (irImage == null)
            {
                return;
            }
            irImage = ExtractSingleFrameAdditionalData(videoExportIncludeMarkers, videoExportIncludeDTStamp,
                videoExportIncludeTimescale, irImage, displayRect, index);
            SaveBitmap(irImage, exportFormat, baseFile + "_" + (index + 1) + extension);

        }

        /// <summary>
        /// Applies the optional layers in a fixed order. The marker overlay (entry 1 of the all-off
        /// set) goes over the IR image, then the date stamp is drawn. Last, the IR image is drawn
        /// on top of the timescale overlay (entry 2), so that overlay's canvas becomes the returned
        /// image.
        /// </summary>
        private Image ExtractSingleFrameAdditionalData(bool videoExportIncludeMarkers, bool videoExportIncludeDTStamp,
            bool videoExportIncludeTimescale, Image irImage, Rectangle displayRect, int index)
        {
            if (videoExportIncludeMarkers)
            {
                //MarkerOverlays
                var markerFrames = _movie.GetOverlays(index, OverlayFrameChoice.OVERLAY_ALL_OFF,
                    displayRect, _temperatureUnit);
                if (markerFrames != null)
                {
                    var topImage = markerFrames[1].OverlayImage as Image;
                    irImage = Overlay(irImage, topImage);
                }

            }
            if (videoExportIncludeDTStamp)
            {
                irImage = AddDateTimeStamp(irImage, GetTimeStamp(index));
            }
            if (videoExportIncludeTimescale)
            {
                var temperatureFrames = _movie.GetOverlays(index, OverlayFrameChoice.OVERLAY_TEMPERATURE_ON,
                    displayRect, _temperatureUnit);
                var overlayImage = temperatureFrames[2].OverlayImage as Image;
                if (overlayImage != null)
                {
                    irImage = Overlay(overlayImage, irImage);
                }
            }
            return irImage;
        }
        #endregion
        #region IExportVideoMeasurement implementation
        /// <summary>
        /// Loaded measurement image, kept until Dispose unloads it.
        /// </summary>
        private IsiImage _image;
        private StreamingImageSourceModel _irImageSourceModel;
        private IRMovie _movie;
        private IRMovieObject _iRMovieObject;
        /// <summary>
        /// Frame map read once in InitializeData; its length becomes MaximumFrameNumber, and GetMS
        /// reads its millisecond offsets.
        /// </summary>
        private FrameMapEntry[] _frameMapEntry;
        public int MaximumFrameNumber { get; set; }

        /// <summary>
        /// Set by ExportIs3ToAvi and read by MakeAvi as ffmpeg's output path.
        /// </summary>
        private string _exportFullPath;
        private ProtocolBuffers.TEMP_UNIT _tempUnit;
        /// <summary>
        /// Unit derived from the protocol unit in InitializeData and passed to every overlay,
        /// marker and temperature map call.
        /// </summary>
        private TemperatureUnit _temperatureUnit;
        private const string SEPARATOR = ",";

        /// <summary>
        /// Checked by InitializeData and after each frame in every export loop. The current frame
        /// is finished before the loop stops, and MakeAvi does not start ffmpeg once it is set.
        /// </summary>
        public bool CloseOnCancel { get; set; }
        /// <summary>
        /// Resolves the database factory and settings manager from the Catel service locator, so
        /// both must be registered before construction.
        /// </summary>
        public ExportVideoMeasurement()
        {
            var dataBaseAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _readDataAccessLayer = dataBaseAccessFactory.GetDataAccessLayer<IDataAccessLayer>();
            _settingsManager = (ISettingsManager)this.GetServiceLocator().ResolveType(typeof(ISettingsManager));
        }

        IDataAccessLayer _readDataAccessLayer = null;
        /// <summary>
        /// Returns true on every path, including the early exit on cancel and a failed load. In
        /// those cases _movie stays null, and later export calls depend on it.
        /// </summary>
        public bool InitializeData(string measurementDetailId, ProtocolBuffers.TEMP_UNIT tempUnit)
        {
            _tempUnit = tempUnit;
            _temperatureUnit = Is2Utils.GetTemperatureUnit(tempUnit);


            if (CloseOnCancel)
                return true;
            var measurementDetail = _readDataAccessLayer.RetriveMeasurementDetailByDetailId(measurementDetailId);
            _image = ImageLoader.LoadImage(measurementDetail.MeasFilePath);
            if (_image != null)
            {
                _iRMovieObject = _image.LoadableObject as IRMovieObject;
                if (CloseOnCancel)
                    return true;
                _irImageSourceModel = new StreamingImageSourceModel(_image, measurementDetail, _tempUnit);

                _movie = _irImageSourceModel.IrMovieDisplay;
                _frameMapEntry = _movie.GetFrameMap();
                MaximumFrameNumber = _frameMapEntry.Length;
                // The probe uses a 640x480 rectangle. The size of the overlay image it returns
                // becomes _width and _height, which every later display rectangle uses; if that
                // image is null, the earlier values stay.
                var displayRect = new Rectangle(0, 0, 640, 480);
                var frames = _movie.GetOverlays(0, OverlayFrameChoice.OVERLAY_ALL_ON,
                      displayRect, _temperatureUnit);
                var irImage = frames[0].OverlayImage as Image;

                if (irImage != null)
                {
                    _width = irImage.Width;
                    _height = irImage.Height;
                }

            }
            else
            {
                ZenmeRexLogger.Logger.LogDebug("InitializeData: _image is null");
            }
            return true;
        }

        /// <summary>
        /// Takes a 1-based frame number and returns null when no movie is loaded. The overlay is
        /// encoded as BMP into a memory stream that stays as the BitmapImage source, and freezing
        /// makes the result usable from other threads.
        /// </summary>
        public BitmapImage CreateBitmapImage(int frameIndex)
        {
            var displayRect = new Rectangle(0, 0, _width, _height);
            var frames = _movie?.GetOverlays(frameIndex - 1, OverlayFrameChoice.OVERLAY_ALL_ON, displayRect, _temperatureUnit);
            Bitmap irImage;
            BitmapImage irImageSource = null;
            if (frames != null)
            {
                irImage = frames[0].OverlayImage as Bitmap;
                var ms = new MemoryStream();
                irImage.Save(ms, ImageFormat.Bmp);
                irImageSource = new BitmapImage();
                irImageSource.BeginInit();
                ms.Seek(0, SeekOrigin.Begin);
                irImageSource.StreamSource = ms;
                irImageSource.EndInit();
                irImageSource.Freeze();
            }
            else
            {
                ZenmeRexLogger.Logger.LogDebug("CreateBitmapImage: frames is null");
            }
            return irImageSource;
        }
        /// <summary>
        /// Takes a 1-based frame number and formats its offset as hours, minutes, seconds and
        /// milliseconds. For example, 83045 ms gives "00:01:23.045", and with no movie loaded the
        /// result is "00:00:00.000".
        /// </summary>
        public string RetrieveFrameIndexTime(int frameIndex)
        {
            var timeSpan = new TimeSpan();
            if (_movie != null)
            {
                timeSpan = TimeSpan.FromMilliseconds(_movie.GetFrameMap()[frameIndex - 1].GetMSReading());
            }

            return $"{timeSpan.Hours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}.{timeSpan.Milliseconds:d3}";
        }
        public void ExportIs3ToAvi(int startFrame, int endFrame, string exportPath, bool videoExportIncludeMarkers,
            bool videoExportIncludeDTStamp, bool videoExportIncludeTimescale, Action<int, int> progressUpdate)
        {
            //Prepare
            _exportFullPath = exportPath;
            Image irImage = null;
            var displayRect = new Rectangle(0, 0, _width, _height);
            var frameCounter = 1;
            try
            {
                // When CreateDirectory reports failure, "temp" is appended and the call retried.
                // The changed path stays in the field for MakeAvi, DeleteTempFiles and later
                // exports.
                while (true)
                {
                    var result = FileUtils.CreateDirectory(_tempDirectory);
                    if (result) break;
                    _tempDirectory += "temp";
                }

                // The range is 1-based and inclusive. Frames 5 to 7 become indices 4, 5 and 6,
                // written as MIX_1 to MIX_3. The progress callback gets the 0-based index and the
                // 1-based end frame.
                var index = startFrame - 1;
                //Iterate through movie
                while (index <= endFrame - 1)
                {
                    irImage = ExtractImage(index);
                    irImage = ExtractSingleFrameAdditionalData(videoExportIncludeMarkers, videoExportIncludeDTStamp,
                          videoExportIncludeTimescale, irImage, displayRect, index);
                    // The composed image must be a Bitmap for this cast to succeed.
                    WriteFrame((Bitmap)irImage, frameCounter);
                    frameCounter++;
                    progressUpdate?.Invoke(index, endFrame);
                    if (CloseOnCancel)
                    {
                        break;
                    }
                    index++;
                }
                if (!CloseOnCancel)
                    MakeAvi();

                return;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("ExportIs3ToAvi", e);


            }
            finally
            {
                // Runs after the early return, after a logged exception and after a cancel, so the
                // temp folder never outlives the call.
                DeleteTempFiles();
            }
        }

        /// <summary>
        /// Unlike the other range exports, this method has no catch, so exceptions from image
        /// extraction reach the caller. SaveBitmap still logs its own save errors.
        /// </summary>
        public void ExportAsImage(int startFrame, int endFrame, string exportPath, bool videoExportIncludeMarkers,
            bool videoExportIncludeDTStamp, bool videoExportIncludeTimescale, string extension, ImageFormat exportFormat, Action<int, int> progressUpdate)
        {
            var displayRect = new Rectangle(0, 0, _width, _height);
            var index = startFrame - 1;
            //Iterate through movie
            while (index <= endFrame - 1)
            {
                ExportSingleFrameAsImage(videoExportIncludeMarkers, videoExportIncludeDTStamp,
                       videoExportIncludeTimescale, extension, exportFormat, exportPath, displayRect, index);
                progressUpdate?.Invoke(index, endFrame);
                if (CloseOnCancel)
                {
                    break;
                }
                index++;
            }
        }

        /// <summary>
        /// Each frame goes to its own file, and the writer is disposed before progress is reported.
        /// Any exception is logged and ends the whole export.
        /// </summary>
        public void ExportAsData(int startFrame, int endFrame, string exportPath, bool isInludeMarker, bool isMarkersOnly,
            string extension, Action<int, int> progressUpdate)
        {
            var baseFile = exportPath;
            try
            {
                var index = startFrame - 1;
                //Iterate through movie
                while (index <= endFrame - 1)
                {
                    using (var stream = CreateStream(extension, baseFile, index))
                    {
                        ExportSingleFrameToTemperatureData(isInludeMarker, isMarkersOnly, stream, index);
                    }
                    progressUpdate?.Invoke(index, endFrame);
                    if (CloseOnCancel)
                    {
                        break;
                    }
                    index++;
                }

            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("ExportAsData", e);
            }

        }

        /// <summary>
        /// Sorts the caller's list in place before exporting. No progress callback is taken.
        /// </summary>
        public void ExportIndividualFramesAsImages(List<int> selectedFrames, string exportPath, bool videoExportIncludeMarkers,
            bool videoExportIncludeDTStamp, bool videoExportIncludeTimescale, string extension, ImageFormat exportFormat)
        {
            selectedFrames.Sort();
            var displayRect = new Rectangle(0, 0, _width, _height);
            foreach (var frame in selectedFrames)
            {
                var index = frame - 1;
                ExportSingleFrameAsImage(videoExportIncludeMarkers, videoExportIncludeDTStamp,
                       videoExportIncludeTimescale, extension, exportFormat, exportPath, displayRect, index);
                if (CloseOnCancel)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Frames are written in the order given, without sorting. An exception is logged and ends
        /// the export.
        /// </summary>
        public void ExportIndividualFramesAsTemperatureData(List<int> selectedFrames, string exportPath,
            bool isInludeMarker, bool isMarkersOnly, string extension)
        {
            var baseFile = exportPath;
            try
            {
                //Iterate through movie
                foreach (var frame in selectedFrames)
                {
                    int index = frame - 1;
                    var stream = CreateStream(extension, baseFile, index);
                    ExportSingleFrameToTemperatureData(isInludeMarker, isMarkersOnly, stream, index);
                    stream.Close();
                    if (CloseOnCancel)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("ExportIndividualFramesAsTemperatureData", e);
            }

        }

        /// <summary>
        /// Releases the image loaded by InitializeData. Nothing else is released here.
        /// </summary>
        public void Dispose()
        {
            if (_image != null)
            {
                ImageLoader.UnloadImage(_image);
            }
        }
        #endregion
    }
}
