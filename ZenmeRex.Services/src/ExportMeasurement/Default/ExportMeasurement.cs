using Catel.IoC;
using ZenmeRex.Logger;
using ZenmeRex.Language;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using CatelDataTable = System.Data.DataTable;
using IOFile = System.IO.File;
using IOPath = System.IO.Path;
using SVComponents = Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.IRAccess;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Drawing.Imaging;
using System.IO;
using ZenmeRex.Services.FeatureToggle;

namespace ZenmeRex.Services.ExportMeasurement.Default
{
    /// <summary>
    /// ExportMeasurement that uses IRComponents to export measurements
    /// </summary>
    public class ExportMeasurement : IExportMeasurement
    {
        /// <summary>
        /// Defines the EXPORTIMAGE_INITIAL.
        /// </summary>
        private const int EXPORTIMAGE_INITIAL = 0;

        /// <summary>
        /// Defines the EXPORTIMAGE_ABORTED.
        /// </summary>
        private const int EXPORTIMAGE_ABORTED = -2;

        /// <summary>
        /// Defines the EXPORTIMAGE_SUCCESS.
        /// </summary>
        private const int EXPORTIMAGE_SUCCESS = 1;

        /// <summary>
        /// Defines the EXPORTIMAGE_FAILURE.
        /// </summary>
        private const int EXPORTIMAGE_FAILURE = -1;

        /// <summary>
        /// Defines the IMAGE_WIDTH.
        /// </summary>
        private const int IMAGE_WIDTH = 640;

        /// <summary>
        /// Defines the IMAGE_HEIGHT.
        /// </summary>
        private const int IMAGE_HEIGHT = 480;

        /// <summary>
        /// Defines the CONST_ZERO.
        /// </summary>
        private const int CONST_ZERO = 0;

        /// <summary>
        /// Defines the CONST_ONE.
        /// </summary>
        private const int CONST_ONE = 1;

        /// <summary>
        /// Defines the CONST_TWO.
        /// </summary>
        private const int CONST_TWO = 2;

        /// <summary>
        /// Defines the CONST_FOUR.
        /// </summary>
        private const int CONST_FOUR = 4;

        /// <summary>
        /// Defines the CONST_640.
        /// </summary>
        private const int CONST_640 = 640;

        /// <summary>
        /// Defines the CONST_ONE_THOUSAND.
        /// </summary>
        private const int CONST_ONE_THOUSAND = 1000;

        /// <summary>
        /// Defines the CONST_FIFTEEN_HUNDRED.
        /// </summary>
        private const int CONST_FIFTEEN_HUNDRED = 1500;

        /// <summary>
        /// Defines the CONST_TWO_THOUSAND.
        /// </summary>
        private const int CONST_TWO_THOUSAND = 2000;

        /// <summary>
        /// Defines the CONST_EIGHT.
        /// </summary>
        private const float CONST_EIGHT = 8.0f;

        /// <summary>
        /// Defines the CONST_FORTYEIGHT.
        /// </summary>
        private const float CONST_FORTYEIGHT = 48.0f;

        /// <summary>
        /// Defines the CONST_THIRTYSIX.
        /// </summary>
        private const float CONST_THIRTYSIX = 36.0f;

        /// <summary>
        /// Defines the CONST_ONEPOINTFIVE.
        /// </summary>
        private const float CONST_ONEPOINTFIVE = 1.5f;

        /// <summary>
        /// Defines the CONST_TWENTYFOUR.
        /// </summary>
        private const float CONST_TWENTYFOUR = 24.0f;

        /// <summary>
        /// Defines the CONST_SIXTEEN.
        /// </summary>
        private const float CONST_SIXTEEN = 16.0f;

        /// <summary>
        /// Defines the UNDERSCORE.
        /// </summary>
        private const string UNDERSCORE = "_";

        /// <summary>
        /// Defines the IMAGE_COUNT_FORMAT.
        /// </summary>
        private const string IMAGE_COUNT_FORMAT = "{0:000}";

        /// <summary>
        /// Defines the TEMP.
        /// </summary>
        private const string TEMP = "-tmp";

        /// <summary>
        /// Defines the _settingsManager.
        /// </summary>
        private readonly ISettingsManager _settingsManager;

        private const float CONST_FLOAT_ZERO = 0f;
        private const int ANGLE_90 = 90;
        private const int ANGLE_180 = 180;
        private const int ANGLE_270 = 270;
        private const int PIXEL_60 = 60;
        private const int PIXEL_80 = 80;
        private const int PIXEL_120 = 120;
        private const int PIXEL_160 = 160;
        private const int PIXEL_200 = 200;
        private const int PIXEL_150 = 150;
        private const int PIXEL_240 = 240;
        private const int PIXEL_180 = 180;
        private const int PIXEL_320 = 320;
        private const int SCALE_MARGIN = 150;
        private const int PIXEL_90 = 90;
        private const int EXPORT_SCALE_WIDTH = 2560;
        private const int EXPORT_SCALE_HEIGHT = 1920;
        private const int PIXEL_256 = 256;
        private const int PIXEL_192 = 192;
        private const int PIXEL_384 = 384;
        private const int PIXEL_288 = 288;
        private const int WIN_1252_CP = 1252;

        /// <summary>
        /// Exports measurement as image.
        /// </summary>
        /// <param name="image">The image<see cref="SVComponents.IsiImage"/>.</param>
        /// <param name="exportFullFileName">The exportFullFileName<see cref="string"/>.</param>
        /// <param name="exportFormat">The exportFormat<see cref="ImageFormat"/>.</param>
        /// <param name="fusionImageType">The fusionImageType<see cref="SVComponents.FusionImageType"/>.</param>
        /// <param name="includeDateTime">The includeDateTime<see cref="bool"/>.</param>
        /// <param name="includeScale">The includeScale<see cref="bool"/>.</param>
        /// <param name="ProcessOverWrite">The ProcessOverWrite<see cref="Func{string, int}"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        private int ExportAsImage(
            SVComponents.IsiImage image,
            string exportFullFileName,
            ImageFormat exportFormat,
            SVComponents.FusionImageType fusionImageType,
            bool includeDateTime,
            bool includeScale,
            Func<string, int> ProcessOverWrite)
        {
            int exportInformation = CONST_ZERO;
            Image resizedImage = null;
            // Only bitmaps rendered for this export are disposed; the infrared and visible-light
            // pictures a fusion image hands out belong to the image.
            bool isRendered = fusionImageType == SVComponents.FusionImageType.Composite || !(image is SVComponents.IFusion);

            try
            {
                resizedImage = PrepareImageInfo(image, fusionImageType);

                if (includeDateTime)
                {
                    resizedImage = AddDateTimeStamp(resizedImage, image);
                }

                if (includeScale)
                {
                    Image scaledImage = AddScale(resizedImage, image);
                    if (!ReferenceEquals(scaledImage, resizedImage))
                    {
                        if (isRendered)
                        {
                            resizedImage.Dispose();
                        }

                        isRendered = true;
                    }

                    resizedImage = scaledImage;
                }

                // Any existing file at the target is removed before saving, so the export always
                // replaces it.
                if (IOFile.Exists(exportFullFileName))
                {
                    IOFile.Delete(exportFullFileName);
                }

                if (exportInformation >= EXPORTIMAGE_INITIAL)
                {
                    if (this.SaveBitmap(resizedImage, exportFormat, exportFullFileName))
                    {
                        exportInformation = EXPORTIMAGE_SUCCESS;
                    }
                    else
                    {
                        exportInformation = EXPORTIMAGE_FAILURE;
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                exportInformation = EXPORTIMAGE_FAILURE;
            }
            finally
            {
                if (resizedImage != null && isRendered)
                {
                    resizedImage.Dispose();
                }
            }

            return exportInformation;
        }

        /// <summary>
        /// The ExportThermalImageAsPng.
        /// </summary>
        /// <param name="detail">The detail<see cref="IMeasurementDetail"/>.</param>
        /// <param name="image">The image<see cref="SVComponents.IsiImage"/>.</param>
        /// <param name="includeTemperatureScale">The includeTemperatureScale<see cref="bool"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        public string ExportThermalImageAsPng(IMeasurementDetail detail, SVComponents.IsiImage image, bool includeTemperatureScale)
        {
            Image resizedImage = this.PrepareImageInfo(image, Selmetra.Thermography.SmartView.Components.FusionImageType.Composite);
            var tempPath = IOPath.GetTempPath();
            string exportFileName = IOPath.GetFileNameWithoutExtension(detail.MeasFilePath) + ".png";
            // The name is made unique within the temp folder, so earlier exports there are kept.
            var uniqueName = FileUtils.GetUniqueFileName(tempPath, exportFileName);
            var exportFile = $"{tempPath}{uniqueName}";

            if (includeTemperatureScale)
            {
                Image scaledImage = this.AddScale(resizedImage, image);
                if (!ReferenceEquals(scaledImage, resizedImage))
                {
                    resizedImage.Dispose();
                }

                resizedImage = scaledImage;
            }

            FileUtils.DeleteFile(exportFile);

            this.SaveBitmap(resizedImage, ImageFormat.Png, exportFile);
            resizedImage.Dispose();

            return exportFile;
        }

        /// <summary>
        /// Prepares the image info.
        /// </summary>
        /// <param name="image">The image<see cref="SVComponents.IsiImage"/>.</param>
        /// <param name="fusionImageType">The fusionImageType<see cref="SVComponents.FusionImageType"/>.</param>
        /// <returns>The <see cref="Image"/>.</returns>
        private Image PrepareImageInfo(SVComponents.IsiImage image, SVComponents.FusionImageType fusionImageType)
        {
            Image[] images = null;
            Size resize = image.DrawnSize;

            if (resize.Width == 0 || resize.Height == 0)
            {
                resize = new Size(IMAGE_WIDTH, IMAGE_HEIGHT);
            }

            // Doubles both sides until the shorter side reaches 480, which keeps the aspect ratio.
            // For example, 320x240 becomes 640x480, and 160x120 becomes 640x480 after two passes.
            // The zero check above makes sure the loop ends.
            while (Math.Min(resize.Width, resize.Height) < IMAGE_HEIGHT)
            {
                resize.Width *= CONST_TWO;
                resize.Height *= CONST_TWO;
            }

            // Markers are drawn in the configured unit before the bitmap is rendered.
            var markerSettable = image as SVComponents.IMarkers;

            if (markerSettable != null)
            {
                TemperatureUnit renderTemperatureUnit = this.ConvertTemperature();
                markerSettable.SetTemperatureUnit(renderTemperatureUnit);
            }

            var fusion = image as SVComponents.IFusion;

            if (fusion != null)
            {
                switch (fusionImageType)
                {
                    case SVComponents.FusionImageType.InfraRed:
                        images = new Image[CONST_ONE];
                        images[CONST_ZERO] = fusion.GetInfraredImage();
                        break;
                    case SVComponents.FusionImageType.Composite:
                        images = new Image[CONST_ONE];
                        // The composite image is always taken at 2560x1920, whatever size was
                        // computed above. That size is used only for images without fusion.
                        images[CONST_ZERO] = image.GetCompositeBitmap(new Size(EXPORT_SCALE_WIDTH, EXPORT_SCALE_HEIGHT)); // high resolution so won't go blurry
                        break;
                    case SVComponents.FusionImageType.VisibleLight:
                        int imageCount = fusion.GetVLReferenceImageCount();
                        Size size = new Size(-1, -1);
                        images = new Image[imageCount];
                        for (int index = 0; index < imageCount; index++)
                        {
                            images[index] = fusion.GetVisibleLightImage(size, SVComponents.CropSize.SmallerSize, index);
                        }

                        break;
                }
            }
            else
            {
                images = new Image[CONST_ONE];
                images[CONST_ZERO] = image.GetCompositeBitmap(resize);
            }

            // Only the first image is returned. For visible light with several reference images,
            // the rest are dropped.
            return images[CONST_ZERO];
        }

        /// <summary>
        /// Adds the date time stamp.
        /// </summary>
        /// <param name="bmap">The bmap<see cref="Image"/>.</param>
        /// <param name="image">The image<see cref="SVComponents.IsiImage"/>.</param>
        /// <returns>The <see cref="Image"/>.</returns>
        private Image AddDateTimeStamp(Image bmap, SVComponents.IsiImage image)
        {
            var dateImageInfo = image as SVComponents.IImageInfo;

            if (dateImageInfo != null)
            {
                DateTime dateTime = dateImageInfo.ImageTime;

                try
                {
                    using (Graphics graphicsBitmap = System.Drawing.Graphics.FromImage(bmap))
                    {
                        using (Font font = this.GetFont(bmap.Size))
                        {
                            SolidBrush brush = new SolidBrush(Color.White);
                            SolidBrush shadowBrush = new SolidBrush(Color.Black);
                            string dateTimeString = dateTime.ToString(CultureInfo.CurrentCulture);
                            SizeF stringSize = graphicsBitmap.MeasureString(dateTimeString, font);
                            // Centres the text horizontally. Vertically, the text's top sits 1.5
                            // text heights above the bottom edge. For example, a height of 1920
                            // with 40-pixel text gives y = 1860.
                            int dateTimeXPosition = (int)((bmap.Width - stringSize.Width) / CONST_TWO);
                            int dateTimeYPosition = (int)(bmap.Height - (stringSize.Height * CONST_ONEPOINTFIVE));
                            // Four black copies, each offset by one pixel left, up, right and
                            // down, form an outline. The white text is drawn last, on top, so it
                            // stays readable on both light and dark image areas. Drawing the white
                            // text first would hide it.
                            graphicsBitmap.DrawString(dateTimeString, font, shadowBrush, dateTimeXPosition - CONST_ONE, dateTimeYPosition);
                            graphicsBitmap.DrawString(dateTimeString, font, shadowBrush, dateTimeXPosition, dateTimeYPosition - CONST_ONE);
                            graphicsBitmap.DrawString(dateTimeString, font, shadowBrush, dateTimeXPosition + CONST_ONE, dateTimeYPosition);
                            graphicsBitmap.DrawString(dateTimeString, font, shadowBrush, dateTimeXPosition, dateTimeYPosition + CONST_ONE);
                            graphicsBitmap.DrawString(dateTimeString, font, brush, dateTimeXPosition, dateTimeYPosition);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("AddDateTimeStamp", ex);
                }
            }

            return bmap;
        }

        /// <summary>
        /// Gets Font based on the resolution.
        /// image to be plotted on.
        /// </summary>
        /// <param name="drawingAreaSize">Holds the size of the drawing area.</param>
        /// <returns>Font based on the resolution.</returns>
        private Font GetFont(Size drawingAreaSize)
        {
            float fontSize = CONST_EIGHT;

            // Width thresholds are strict. A width of exactly 640 keeps 8 pt, 641 to 1000 gives 16
            // pt, and above 2000 (for example 2560) gives 48 pt.
            if (drawingAreaSize.Width > CONST_TWO_THOUSAND)
            {
                fontSize = CONST_FORTYEIGHT;
            }
            else if (drawingAreaSize.Width > CONST_FIFTEEN_HUNDRED)
            {
                fontSize = CONST_THIRTYSIX;
            }
            else if (drawingAreaSize.Width > CONST_ONE_THOUSAND)
            {
                fontSize = CONST_TWENTYFOUR;
            }
            else if (drawingAreaSize.Width > CONST_640)
            {
                fontSize = CONST_SIXTEEN;
            }

            return new Font(FontFamily.GenericSansSerif, fontSize, System.Drawing.FontStyle.Regular);
        }

        /// <summary>
        /// The AddScale.
        /// </summary>
        /// <param name="bmp">The bmp<see cref="Image"/>.</param>
        /// <param name="image">The image<see cref="SVComponents.IsiImage"/>.</param>
        /// <returns>The <see cref="Image"/>.</returns>
        private Image AddScale(Image bmp, SVComponents.IsiImage image)
        {
            var paletteColorBar = image as SVComponents.ISimplePalette;
            var unit = this.ConvertTemperature();

            if (paletteColorBar == null)
            {
                return bmp;
            }

            Image paletteImage;

            var radPalette = paletteColorBar as SVComponents.IRadiometricPalette;

            if (radPalette != null)
            {
                var height = bmp.Height;

                // The palette strip's width is derived from the picture height. For example, a
                // height of 1920 gives (1920 + 150) / 4 = 517 pixels wide, 1920 high.
                paletteImage = radPalette.GetPaletteScaleImage(unit, new Size((height + PIXEL_150) / CONST_FOUR, height));
            }
            else
            {
                paletteImage = paletteColorBar.GetPaletteScaleImage();
            }

            // The picture is scaled to the taller of the two heights, keeping its aspect ratio.
            // The palette is then scaled to that same height so both sit side by side. For
            // example, a 2560x1920 picture with a 517x1920 palette gives a 3077x1920 result.
            var aspectRatio = (double)bmp.Width / bmp.Height;
            var maxHeight = Math.Max(bmp.Height, paletteImage.Height);
            var newCompSize = new Size((int)(maxHeight * aspectRatio), maxHeight);

            var ratio = (double)newCompSize.Height / paletteImage.Height;
            var sizeScaled = new Size((int)(paletteImage.Width * ratio), (int)(paletteImage.Height * ratio));

            // The output is the picture width plus the scaled palette width, with the palette
            // placed to the right at x = picture width.
            var resultImage = new Bitmap(newCompSize.Width + sizeScaled.Width, newCompSize.Height);

            using (Graphics gResult = Graphics.FromImage(resultImage))
            {
                gResult.DrawImage(bmp, 0, 0, newCompSize.Width, newCompSize.Height);

                gResult.DrawImage(paletteImage, newCompSize.Width, 0, sizeScaled.Width, sizeScaled.Height);
            }

            return resultImage;
        }

        /// <summary>
        /// Saves the bitmap to a temporary file and moves it to the given file name.
        /// </summary>
        /// <param name="bmp">The bmp<see cref="Image"/>.</param>
        /// <param name="exportFormat">The exportFormat<see cref="ImageFormat"/>.</param>
        /// <param name="filename">The filename<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool SaveBitmap(Image bmp, ImageFormat exportFormat, string filename)
        {
            bool saveSuccess = false;
            // The image is saved beside the target under a "-tmp" suffix and then moved. This way
            // an existing target is replaced only after a save has actually produced a file.
            string file = filename + TEMP;

            // Formats other than 32-bit RGB or ARGB are redrawn into a new 32-bit ARGB bitmap
            // first. Only the local reference is replaced; the caller's image is left as it was.
            if (bmp.PixelFormat != PixelFormat.Format32bppArgb && bmp.PixelFormat != PixelFormat.Format32bppRgb)
            {
                Bitmap bitMap = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format32bppArgb);
                if (bitMap != null)
                {
                    using (Graphics gOutputGraphics = System.Drawing.Graphics.FromImage(bitMap))
                    {
                        gOutputGraphics.DrawImage(bmp, 0, 0);
                    }

                    bmp = bitMap;
                }
            }

            try
            {
                bmp.Save(file, exportFormat);
                if (IOFile.Exists(file))
                {
                    if (IOFile.Exists(filename))
                    {
                        IOFile.Delete(filename);
                    }

                    IOFile.Move(file, filename);

                    // The creation time is set to the moment of export on the final file.
                    IOFile.SetCreationTime(filename, DateTime.Now);

                    saveSuccess = true;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("SaveBitmap", ex);
            }

            return saveSuccess;
        }

        /// <summary>
        /// The PrepareFilePath.
        /// </summary>
        /// <param name="exportFolder">The exportFolder<see cref="string"/>.</param>
        /// <param name="fileName">The fileName<see cref="string"/>.</param>
        /// <param name="extension">The extension<see cref="string"/>.</param>
        /// <param name="createdFileNames">The createdFileNames<see cref="List{string}"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private string PrepareFilePath(string exportFolder, string fileName, string extension, List<string> createdFileNames)
        {
            StringBuilder filePathBuilder = new StringBuilder();
            filePathBuilder.Clear();

            filePathBuilder.Append(fileName);
            filePathBuilder.Append(extension);
            string filePath = IOPath.Combine(exportFolder, filePathBuilder.ToString());

            // Only names already produced in this run count as duplicates. A file that is already
            // on disk under the plain name is deleted and overwritten by the export.
            if (createdFileNames.Exists(x => x == filePath))
            {
                return this.ChangeNameForDuplicateFile(exportFolder, filePath, createdFileNames);
            }

            return filePath;
        }

        /// <summary>
        /// Changes the name of the exported file if there is any duplicate found in the names of the exported files.
        /// </summary>
        /// <param name="folderPath">Holds the path of the folder where the images would be saved.</param>
        /// <param name="filePath">Holds the path of the file to be generated.</param>
        /// <param name="imageFileNames">Holds the list of exported image files.</param>
        /// <param name="counter">The counter.</param>
        private string ChangeNameForDuplicateFile(string folderPath, string filePath, List<string> imageFileNames, int counter = 1)
        {
            // Always builds from the original file name, so suffixes do not stack. "a.png" becomes
            // "a (1).png", then "a (2).png", and so on, recursing with a higher counter until a
            // name is not in the list.
            string renamedFile = IOPath.GetFileNameWithoutExtension(filePath) + " (" + counter + ")" + IOPath.GetExtension(filePath);
            string renamedFilePath = IOPath.Combine(folderPath, renamedFile);

            if (imageFileNames.Exists(x => x == renamedFilePath))
            {
                renamedFilePath = ChangeNameForDuplicateFile(folderPath, filePath, imageFileNames, counter = counter + 1);
            }

            return renamedFilePath;
        }

        /// <summary>
        /// The PrepareReturnInformation.
        /// </summary>
        /// <param name="errorInfoBuilder">The errorInfoBuilder<see cref="StringBuilder"/>.</param>
        /// <param name="exportCount">The exportCount<see cref="int"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private string PrepareReturnInformation(StringBuilder errorInfoBuilder, int exportCount)
        {
            // Returns either the error file list or the success count as text. Callers tell the
            // two apart by content, so a non-empty error list always takes precedence over the
            // count.
            string errorFileList = errorInfoBuilder.ToString();

            if (!string.IsNullOrEmpty(errorFileList))
            {
                return errorFileList;
            };

            return exportCount.ToString();
        }

        #region Data Format

        /// <summary>
        /// The ExportAsData.
        /// </summary>
        /// <param name="image">The image<see cref="SVComponents.IsiImage"/>.</param>
        /// <param name="exportLocation">The exportLocation<see cref="string"/>.</param>
        /// <param name="dataFormat">The dataFormat<see cref="string"/>.</param>
        /// <param name="includeMarkers">The includeMarkers<see cref="bool"/>.</param>
        /// <param name="markersOnly">The markersOnly<see cref="bool"/>.</param>
        /// <param name="processOverWrite">The processOverWrite<see cref="Func{string, int}"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        private int ExportAsData(SVComponents.IsiImage image, string exportLocation, string dataFormat, bool includeMarkers, bool markersOnly, Func<string, int> processOverWrite)
        {
            int exportInformation = CONST_ZERO;
            string separator = dataFormat;
            StreamWriter stream = null;

            try
            {
                // Create a .csv or .xls file and report any errors that occur.
                if (IOFile.Exists(exportLocation))
                {
                    IOFile.Delete(exportLocation);
                }

                if (exportInformation >= EXPORTIMAGE_INITIAL)
                {
                    stream = this.InitializeStreamWrite(exportLocation);

                    this.CreateMarkerData(image, stream, includeMarkers, markersOnly, separator);
                    // Goes from zero to one, which equals the success status checked by the
                    // caller.
                    exportInformation++;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ExportAsData", ex);
                exportInformation = EXPORTIMAGE_FAILURE;
            }
            finally
            {
                if (stream != null)
                {
                    // The stream is closed even when writing fails, so the file handle is
                    // released.
                    stream.Close();
                }
            }

            return exportInformation;
        }

        #region Csv Data

        /// <summary>
        /// The CreateMarkerData.
        /// </summary>
        /// <param name="image">The image<see cref="SVComponents.IsiImage"/>.</param>
        /// <param name="stream">The stream<see cref="StreamWriter"/>.</param>
        /// <param name="includeMarkers">The includeMarkers<see cref="bool"/>.</param>
        /// <param name="markersOnly">The markersOnly<see cref="bool"/>.</param>
        /// <param name="separator">The separator<see cref="string"/>.</param>
        private void CreateMarkerData(SVComponents.IsiImage image, StreamWriter stream, bool includeMarkers, bool markersOnly, string separator)
        {
            if (!markersOnly)
            {
                var radiometric = image as SVComponents.IRadiometric;
                this.AppendTable(stream, radiometric, separator);
            }

            if (includeMarkers)
            {
                IncludeMarkerInformation(image, separator, stream);

                stream.Close();
            }
        }

        /// <summary>
        /// The InitializeStreamWrite.
        /// </summary>
        /// <param name="exportLocation">The exportLocation<see cref="string"/>.</param>
        /// <returns>The <see cref="StreamWriter"/>.</returns>
        private StreamWriter InitializeStreamWrite(string exportLocation)
        {
            string fileExtension = IOPath.GetExtension(exportLocation);
            // Unicode encoding writes UTF-16 with a byte order mark. The file is created fresh and
            // replaces any existing one.
            StreamWriter stream = new StreamWriter(IOFile.Create(exportLocation), Encoding.Unicode);
            string unitName = Temperature.GetUnitName(this.ConvertTemperature());

            string tempTablePercentFormat = LanguageLookup.GetString("ALL_TEMPERATURES_IN_PERCENT_1");
            // The localized header text carries a "%1" placeholder, which is replaced with the
            // unit name.
            string tempTableHeader = tempTablePercentFormat.Replace("%1", unitName);

            if (fileExtension == ".xls")
            {
                // For .xls files, this first line tells the spreadsheet program that the comma is
                // the delimiter.
                stream.WriteLine("sep=,");
            }

            stream.WriteLine(tempTableHeader);
            stream.WriteLine();
            return stream;
        }

        /// <summary>
        /// ConvertTemperature by calling CommonService
        /// </summary>
        /// <returns>The specified temparature unit<see cref="TemperatureUnit"/>.</returns>
        private TemperatureUnit ConvertTemperature()
        {
            // Celsius and Fahrenheit map directly. Every other settings value is rendered as
            // Kelvin.
            TemparatureUnit unit = _settingsManager.SpecifiedTemparatureUnit;

            switch (unit)
            {
                case TemparatureUnit.Celsius:
                    return TemperatureUnit.Celsius;
                case TemparatureUnit.Fahrenheit:
                    return TemperatureUnit.Fahrenheit;
                default:
                    return TemperatureUnit.Kelvin;
            }
        }

        /// <summary>
        /// Includes the marker information.
        /// </summary>
        /// <param name="image">The image<see cref="SVComponents.IsiImage"/>.</param>
        /// <param name="separator">The separator<see cref="string"/>.</param>
        /// <param name="stream">The stream<see cref="StreamWriter"/>.</param>
        private void IncludeMarkerInformation(SVComponents.IsiImage image, string separator, StreamWriter stream)
        {
            // Markers are written only when the image shows its child images.
            if (!image.ShowChildImages)
            {
                return;
            }

            foreach (SVComponents.IsiImage tempImage in image.ChildImages)
            {
                if (!tempImage.Visible)
                {
                    continue;
                }

                // Only visible line, point and rectangle markers are written. Other child images
                // are skipped.
                if (!(tempImage is SVComponents.MarkerLine || tempImage is SVComponents.MarkerPoint || tempImage is SVComponents.MarkerRectangle))
                {
                    continue;
                }

                string unitString;

                var unit = this.ConvertTemperature();
                if (unit == TemperatureUnit.Celsius)
                {
                    unitString = " (°C)";
                }
                else if (unit == TemperatureUnit.Fahrenheit)
                {
                    unitString = " (°F)";
                }
                else
                {
                    unitString = " (°K)";
                }

                ((SVComponents.MarkerRadiometric)tempImage).ExportData(
                   separator[0],
                   unit,
                   stream,
                   null,
                   null,
                   LanguageLookup.GetString("LABEL"),
                   LanguageLookup.GetString("EMISSIVITY"),
                   LanguageLookup.GetString("BACKGROUND") + unitString,
                   LanguageLookup.GetString("AVERAGE") + unitString,
                   LanguageLookup.GetString("MINIMUM") + unitString,
                   LanguageLookup.GetString("MAXIMUM") + unitString,
                   LanguageLookup.GetString("POINTS") + unitString);
            }
        }

        /// <summary>
        /// Export a temperature table on the image to csv file.
        /// </summary>
        /// <param name="stream">Holds the stream to write the image information.</param>
        /// <param name="radiometry">Holds the image which included temperature information.</param>
        /// <param name="separator">The separator to divide the temperature in table.</param>
        private void AppendTable(StreamWriter stream, SVComponents.IRadiometric radiometry, string separator)
        {
            var unit = this.ConvertTemperature();
            TemperatureRange accurateRange = null;
            TemperatureRange approximateRange = null;
            try
            {
                // If reading the ranges throws, nothing is written after the file header.
                accurateRange = radiometry.AccurateRange;
                approximateRange = radiometry.ApproximateRange;
            }
            catch (Exception)
            {
                // an error here means it was a capture, nothing to write, exit function
                return;
            }

            int maxColumn = CONST_ZERO;
            int maxRow = CONST_ZERO;

            bool canExportPixelData = true;

            var component = radiometry as SVComponents.ICapabilities;

            if (component != null)
            {
                canExportPixelData = component.PixelFieldIsExportable;
            }

            // The table is built before any further text is written. Then the file name is
            // written, then the column header (after rotation), and then the rows, in that order.
            string[,] temperatureStrings = this.ProcessData(radiometry, canExportPixelData, maxColumn, maxRow, unit, accurateRange, approximateRange);

            float angle = this.WriteHeaderData(stream, radiometry);

            temperatureStrings = this.UpdateTemperatureStringsWithAngle(stream, separator, angle, temperatureStrings);

            this.WriteTemperaturePoints(stream, separator, temperatureStrings);
        }

        /// <summary>
        /// The ProcessData.
        /// </summary>
        /// <param name="radiometry">The radiometry<see cref="SVComponents.IRadiometric"/>.</param>
        /// <param name="canExportPixelData">The canExportPixelData<see cref="bool"/>.</param>
        /// <param name="maxColumn">The maxColumn<see cref="int"/>.</param>
        /// <param name="maxRow">The maxRow<see cref="int"/>.</param>
        /// <param name="unit">The unit<see cref="TemperatureUnit"/>.</param>
        /// <param name="accurateRange">The accurateRange<see cref="TemperatureRange"/>.</param>
        /// <param name="approximateRange">The approximateRange<see cref="TemperatureRange"/>.</param>
        /// <returns>The <see cref="string[,]"/>.</returns>
        private string[,] ProcessData(
            SVComponents.IRadiometric radiometry,
            bool canExportPixelData,
            int maxColumn,
            int maxRow,
            TemperatureUnit unit,
            TemperatureRange accurateRange,
            TemperatureRange approximateRange)
        {
            string[,] temperatureStrings = null;

            var bd = radiometry as SVComponents.IRSensorBulkData;

            if (bd == null)
            {
                if (canExportPixelData)
                {
                    temperatureStrings = this.ProcessPixelData(radiometry, maxColumn, maxRow, unit, accurateRange, approximateRange);
                }
            }
            else
            {
                temperatureStrings = this.ProcessRadiometryData(radiometry, canExportPixelData, bd, maxColumn, maxRow, unit, accurateRange, approximateRange);
            }

            return temperatureStrings;
        }

        /// <summary>
        /// The ProcessRadiometryData.
        /// </summary>
        /// <param name="radiometry">The radiometry<see cref="SVComponents.IRadiometric"/>.</param>
        /// <param name="canExportPixelData">The canExportPixelData<see cref="bool"/>.</param>
        /// <param name="bd">The bd<see cref="SVComponents.IRSensorBulkData"/>.</param>
        /// <param name="maxColumn">The maxColumn<see cref="int"/>.</param>
        /// <param name="maxRow">The maxRow<see cref="int"/>.</param>
        /// <param name="unit">The unit<see cref="TemperatureUnit"/>.</param>
        /// <param name="accurateRange">The accurateRange<see cref="TemperatureRange"/>.</param>
        /// <param name="approximateRange">The approximateRange<see cref="TemperatureRange"/>.</param>
        /// <returns>The <see cref="string[,]"/>.</returns>
        private string[,] ProcessRadiometryData(SVComponents.IRadiometric radiometry, bool canExportPixelData, SVComponents.IRSensorBulkData bd, int maxColumn, int maxRow, TemperatureUnit unit, TemperatureRange accurateRange, TemperatureRange approximateRange)
        {
            string[,] temperatureStrings = null;

            if (canExportPixelData)
            {
                Size sensorAreaSize = new Size(0, 0);
                double[] temperatures = bd.GetOriginalSensorPixelTemperatures(SVComponents.RadiometricConstants.DEFAULT_SINGLE_FRAME_INDEX, out sensorAreaSize);
                if (temperatures != null)
                {
                    maxColumn = this.UpdateMaxColumnAndRow(radiometry, temperatures, maxColumn, sensorAreaSize, ref maxRow);

                    Temperature tempSensor = new Temperature();
                    int count = CONST_ZERO;
                    // The array is filled row by row from the flat sensor array, with index
                    // [column, row]. For this to work, maxColumn * maxRow must not exceed
                    // temperatures.Length.
                    temperatureStrings = new string[maxColumn, maxRow];
                    for (int rowCounter = CONST_ZERO; rowCounter < maxRow; rowCounter++)
                    {
                        for (int columnCounter = CONST_ZERO; columnCounter < maxColumn; columnCounter++)
                        {
                            // The value is stored as Celsius and converted to the selected unit
                            // only when it is turned into text.
                            tempSensor.Celsius = temperatures[count];
                            string temperatureString = tempSensor.ToString(unit, accurateRange, approximateRange, false);
                            temperatureStrings[columnCounter, rowCounter] = temperatureString;
                            count++;
                        }
                    }
                }
            }

            return temperatureStrings;
        }

        /// <summary>
        /// The UpdateMaxColumnAndRow.
        /// </summary>
        /// <param name="radiometry">The radiometry<see cref="SVComponents.IRadiometric"/>.</param>
        /// <param name="temperatures">The temperatures<see cref="double[]"/>.</param>
        /// <param name="maxColumn">The maxColumn<see cref="int"/>.</param>
        /// <param name="sensorAreaSize">The sensorAreaSize<see cref="Size"/>.</param>
        /// <param name="maxRow">The maxRow<see cref="int"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        private int UpdateMaxColumnAndRow(SVComponents.IRadiometric radiometry, double[] temperatures, int maxColumn, Size sensorAreaSize, ref int maxRow)
        {
            // Known flat array lengths map to fixed width x height pairs. For example, 30000 =
            // 200x150, 76800 = 320x240 and 110592 = 384x288. The smaller lengths use the size the
            // sensor reports, and any other length falls back to the radiometric area. The result
            // is returned as the column count, with the row count returned through the ref
            // parameter.
            switch (temperatures.Length)
            {
                case 4800:
                case 6400:
                case 14400:
                case 19200:
                    maxColumn = sensorAreaSize.Width;
                    maxRow = sensorAreaSize.Height;
                    break;
                case 30000:
                    maxColumn = PIXEL_200;
                    maxRow = PIXEL_150;
                    break;
                case 43200:
                    maxColumn = PIXEL_240;
                    maxRow = PIXEL_180;
                    break;
                case 76800:
                    maxColumn = PIXEL_320;
                    maxRow = PIXEL_240;
                    break;
                case 10800:
                    maxColumn = PIXEL_120;
                    maxRow = PIXEL_90;
                    break;
                case 49152:
                    maxColumn = PIXEL_256;
                    maxRow = PIXEL_192;
                    break;
                case 110592:
                    maxColumn = PIXEL_384;
                    maxRow = PIXEL_288;
                    break;
                default:
                    maxColumn = radiometry.RadiometricArea.Width;
                    maxRow = radiometry.RadiometricArea.Height;
                    break;
            }

            return maxColumn;
        }

        /// <summary>
        /// The WriteTemperaturePoints.
        /// </summary>
        /// <param name="stream">The stream<see cref="StreamWriter"/>.</param>
        /// <param name="separator">The separator<see cref="string"/>.</param>
        /// <param name="temperatureStrings">The temperatureStrings<see cref="string[,]"/>.</param>
        private void WriteTemperaturePoints(StreamWriter stream, string separator, string[,] temperatureStrings)
        {
            // now write out the temperature data
            if (temperatureStrings != null)
            {
                for (int row = CONST_ZERO; row < temperatureStrings.GetLength(CONST_ONE); row++) // row is logical 'down' axis
                {
                    // write out the row number as the first item
                    stream.Write((row + CONST_ONE).ToString(CultureInfo.CurrentCulture));
                    stream.Write(separator);

                    // now out the temperature data and start a new file line item for each row
                    for (int column = CONST_ZERO; column < temperatureStrings.GetLength(CONST_ZERO); column++) // column is logical 'across' axis
                    {
                        string temp = temperatureStrings[column, row];
                        stream.Write(temp);
                        stream.Write(separator);
                    }

                    stream.WriteLine();
                    // Each row is flushed as soon as it is complete.
                    stream.Flush();
                }
            }
        }

        /// <summary>
        /// The UpdateTemperatureStringsWithAngle.
        /// </summary>
        /// <param name="stream">The stream<see cref="StreamWriter"/>.</param>
        /// <param name="separator">The separator<see cref="string"/>.</param>
        /// <param name="angle">The angle<see cref="float"/>.</param>
        /// <param name="temperatureStrings">The temperatureStrings<see cref="string[,]"/>.</param>
        /// <returns>The <see cref="string[,]"/>.</returns>
        private string[,] UpdateTemperatureStringsWithAngle(StreamWriter stream, string separator, float angle, string[,] temperatureStrings)
        {
            // Now that we have the total angle we need to rotate according to the angle amount
            if (angle == ANGLE_90)
            {
                // Three right quarter turns make one left quarter turn, which undoes a 90 degree
                // image angle. Only exactly 90, 180 and 270 rotate the table; any other angle
                // leaves it unchanged.
                temperatureStrings = this.RotateArray90(temperatureStrings);
                temperatureStrings = this.RotateArray90(temperatureStrings);
                temperatureStrings = this.RotateArray90(temperatureStrings);
            }
            else if (angle == ANGLE_180)
            {
                temperatureStrings = this.RotateArray90(temperatureStrings);
                temperatureStrings = this.RotateArray90(temperatureStrings);
            }
            else if (angle == ANGLE_270)
            {
                // A single right quarter turn undoes a 270 degree image angle.
                temperatureStrings = this.RotateArray90(temperatureStrings);
            }

            // and the column header, consecutive numbers
            if (temperatureStrings != null)
            {
                stream.Write(separator);
                // The header counts columns after the rotation, so a 320x240 table turned a
                // quarter becomes 240 numbered columns. It starts with a separator so the numbers
                // line up over the cells, not over the row-number column.
                for (int column = CONST_ONE; column <= temperatureStrings.GetLength(CONST_ZERO); column++)
                {
                    stream.Write(column.ToString(CultureInfo.CurrentCulture));
                    stream.Write(separator);
                }
            }

            stream.WriteLine();

            return temperatureStrings;
        }

        /// <summary>
        /// The WriteHeaderData.
        /// </summary>
        /// <param name="stream">The stream<see cref="StreamWriter"/>.</param>
        /// <param name="radiometry">The radiometry<see cref="SVComponents.IRadiometric"/>.</param>
        /// <returns>The <see cref="float"/>.</returns>
        private float WriteHeaderData(StreamWriter stream, SVComponents.IRadiometric radiometry)
        {
            var isiImageFile = radiometry as SVComponents.IIsiImageFile;
            if (isiImageFile != null)
            {
                stream.WriteLine(isiImageFile.FileName);
                stream.WriteLine();
            }

            // Images that are not IsiImage are treated as unrotated.
            float angle = 0.0f;
            if (radiometry is SVComponents.IsiImage)
            {
                angle = ((SVComponents.IsiImage)radiometry).Angle;
            }

            return angle;
        }

        /// <summary>
        /// The ProcessPixelData.
        /// </summary>
        /// <param name="radiometry">The radiometry<see cref="SVComponents.IRadiometric"/>.</param>
        /// <param name="maxColumn">The maxColumn<see cref="int"/>.</param>
        /// <param name="maxRow">The maxRow<see cref="int"/>.</param>
        /// <param name="unit">The unit<see cref="TemperatureUnit"/>.</param>
        /// <param name="accurateRange">The accurateRange<see cref="TemperatureRange"/>.</param>
        /// <param name="approximateRange">The approximateRange<see cref="TemperatureRange"/>.</param>
        /// <returns>The <see cref="string[,]"/>.</returns>
        private string[,] ProcessPixelData(SVComponents.IRadiometric radiometry, int maxColumn, int maxRow, TemperatureUnit unit, TemperatureRange accurateRange, TemperatureRange approximateRange)
        {
            Size size;

            var allTemperatures = radiometry.GetAllSensorTemperatures(SVComponents.RadiometricConstants.DEFAULT_SINGLE_FRAME_INDEX, out size);

            var sensorTemperatures = allTemperatures as List<SensorTemperaturePoint>;
            if (sensorTemperatures != null)
            {
                foreach (var point in sensorTemperatures)
                {
                    if (maxColumn < point.X)
                    {
                        maxColumn = point.X;
                    }

                    if (maxRow < point.Y)
                    {
                        maxRow = point.Y;
                    }
                }
            }

            // Turns the largest zero-based X and Y into sizes. For example, a largest X of 319
            // gives 320 columns. If there are no points, the table is 1x1. Cells that get no point
            // stay null and are written as empty fields.
            maxColumn++;
            maxRow++;

            var temperatureStrings = new string[maxColumn, maxRow];

            if (sensorTemperatures != null)
            {
                foreach (var point in sensorTemperatures)
                {
                    try
                    {
                        // A failure on one point is logged and skipped, so the rest of the table
                        // is still filled.
                        temperatureStrings[point.X, point.Y] = point.TemperatureValue.ToString(unit, accurateRange, approximateRange, false);
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("ProcessPixelData", ex);
                    }
                }
            }

            return temperatureStrings;
        }

        /// <summary>
        /// Rotates array 90 degrees to the right
        /// </summary>
        /// <param name="array">The array.</param>
        private string[,] RotateArray90(string[,] array)
        {
            string[,] newArray = null;
            if (array != null)
            {
                int upperRow = array.GetLength(CONST_ZERO) - CONST_ONE;
                int upperColumn = array.GetLength(CONST_ONE) - CONST_ONE;

                newArray = new string[array.GetLength(CONST_ONE), array.GetLength(CONST_ZERO)];
                for (int row = upperRow; row >= CONST_ZERO; row--)
                {
                    for (int column = CONST_ZERO; column <= upperColumn; column++)
                    {
                        // Row r of the source becomes column (upperRow - r) of the result, which
                        // turns the table a quarter turn to the right. For example, a 3x2 array
                        // becomes 2x3, and source [2,0] lands at [0,0].
                        newArray[column, (upperRow - row)] = array[row, column];
                    }
                }
            }

            return newArray;
        }

        #endregion Csv Data
        #endregion

        /// <summary>
        /// The PrepareExportMeasurementResult.
        /// </summary>
        /// <param name="exportStatus">The exportStatus<see cref="int"/>.</param>
        /// <param name="fileName">The fileName<see cref="string"/>.</param>
        /// <param name="errorInfoBuilder">The errorInfoBuilder<see cref="StringBuilder"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool PrepareExportMeasurementResult(int exportStatus, string fileName, StringBuilder errorInfoBuilder)
        {
            // Zero and positive statuses count as exported. An aborted export is neither counted
            // nor listed. Every other negative status adds the file name to the error list.
            if (exportStatus >= EXPORTIMAGE_INITIAL)
            {
                return true;
            }
            else
            {
                if (exportStatus != EXPORTIMAGE_ABORTED)
                {
                    errorInfoBuilder.Append(fileName);
                    errorInfoBuilder.AppendLine();
                }

                return false;
            }
        }

        private ZenmeRex.Services.FeatureToggle.IFeatureToggleService _featureToggleService;

        public ExportMeasurement()
        {
            // Both services come from the Catel service locator when the object is constructed.
            _featureToggleService = this.GetServiceLocator().ResolveType<IFeatureToggleService>();
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
        }

        /// <summary>
        /// Exports the measurement to selected export type to the selected folder.
        /// </summary>
        /// <param name="images">Holds the list of images to be exported.</param>
        /// <param name="exportFolder">Holds the folder to export the images to.</param>
        /// <param name="extension">Holds the export file extension.</param>
        /// <param name="exportFormat">Holds the image format to be used.</param>
        /// <param name="fusionImageType">Determines which type of fusion image to export.</param>
        /// <param name="includeDateTime">Whether to include date/time data.</param>
        /// <param name="includeScale">Whether to include scale data.</param>
        /// <param name="processOverWriteMessage">The processOverWriteMessage<see cref="Func{string, int}"/>.</param>
        /// <returns>The number of successfully exported files, or a list of files that could not be exported.</returns>
        public string ExportAllMeasurements(
           List<SVComponents.IsiImage> images,
           string exportFolder,
           string extension,
           ImageFormat exportFormat,
           SVComponents.FusionImageType fusionImageType,
           bool includeDateTime,
           bool includeScale,
           Func<string, int> processOverWriteMessage)
        {
            List<string> imageFileNames = new List<string>();

            StringBuilder errorInfoBuilder = new StringBuilder();
            int count = CONST_ZERO;
            int exportStatus = CONST_ZERO;

            // The folder is created before any file is written into it.
            FileUtils.CreateDirectory(exportFolder);

            foreach (var image in images)
            {
                if (image == null)
                {
                    continue;
                }

                if (image.ImageType == Selmetra.Thermography.IRAccess.ImageTypes.InfraRed ||
                    image.ImageType == Selmetra.Thermography.IRAccess.ImageTypes.Fusion ||
                    image.ImageType == Selmetra.Thermography.IRAccess.ImageTypes.Panorama ||
                    image.ImageType == Selmetra.Thermography.IRAccess.ImageTypes.VisibleLight)
                {
                    // set up marker labels and show markers when saving measurement as image
                    foreach (var child in image.ChildImages)
                    {
                        var mp = child as SVComponents.MarkerPoint;
                        if (mp != null)
                        {
                            // These label and marker settings are written onto the caller's image
                            // objects and remain after the export.
                            mp.DisplayTemperatureOnLabel = true;
                        }

                        var ms = child as SVComponents.MarkerShape;
                        // Markers whose name starts with "BATCH" show no max, min or average on
                        // their labels.
                        if (ms != null && ms.Name.StartsWith("BATCH"))
                        {
                            ms.DisplayMaxOnLabel = ms.DisplayMinOnLabel = ms.DisplayAverageOnLabel = false;
                        }
                    }

                    var imgWithMarkers = image as SVComponents.IMarkers;
                    if (imgWithMarkers != null)
                    {
                        imgWithMarkers.ShowMarkers = true;
                    }

                    // The image must implement IIsiImageFile; otherwise the cast yields null.
                    string fileName = IOPath.GetFileNameWithoutExtension((image as SVComponents.IIsiImageFile).FileName);

                    // The suffix keeps visible-light and infrared exports of the same measurement
                    // from sharing a name. Composite exports get no suffix.
                    if (fusionImageType == SVComponents.FusionImageType.VisibleLight)
                    {
                        fileName += UNDERSCORE + "VL";
                    }
                    else if (fusionImageType == SVComponents.FusionImageType.InfraRed)
                    {
                        fileName += UNDERSCORE + "IR";
                    }

                    string exportFileName = this.PrepareFilePath(exportFolder, fileName, extension, imageFileNames);

                    exportStatus = this.ExportAsImage(image, exportFileName, exportFormat, fusionImageType, includeDateTime, includeScale, processOverWriteMessage);

                    if (exportStatus == EXPORTIMAGE_SUCCESS)
                    {
                        // Only successful exports are recorded. A name whose export failed can
                        // therefore be handed out again to a later image.
                        imageFileNames.Add(exportFileName);
                    }

                    // check the status of the export image for success
                    if (this.PrepareExportMeasurementResult(exportStatus, exportFileName, errorInfoBuilder))
                    {
                        count++;
                    }
                }
            }

            return this.PrepareReturnInformation(errorInfoBuilder, count);
        }

        /// <summary>
        /// The ExportTemperatureData.
        /// </summary>
        /// <param name="images">The images<see cref="List{SVComponents.IsiImage}"/>.</param>
        /// <param name="exportFolder">The exportFolder<see cref="string"/>.</param>
        /// <param name="extension">The extension<see cref="string"/>.</param>
        /// <param name="dataFormat">The dataFormat<see cref="string"/>.</param>
        /// <param name="includeMarkers">The includeMarkers<see cref="bool"/>.</param>
        /// <param name="markersOnly">The markersOnly<see cref="bool"/>.</param>
        /// <param name="processOverWriteMessage">The processOverWriteMessage<see cref="Func{string, int}"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        public string ExportTemperatureData(
            List<SVComponents.IsiImage> images,
            string exportFolder,
            string extension,
            string dataFormat,
            bool includeMarkers,
            bool markersOnly,
            Func<string, int> processOverWriteMessage)
        {
            StringBuilder errorInfoBuilder = new StringBuilder();
            int count = CONST_ZERO;

            FileUtils.CreateDirectory(exportFolder);

            List<string> imageFileNames = new List<string>();

            foreach (var currentImage in images)
            {
                // Only infrared, fusion and panorama images are exported as temperature data
                if (currentImage != null && currentImage.ImageType == Selmetra.Thermography.IRAccess.ImageTypes.InfraRed
                    || (currentImage != null && currentImage.ImageType == Selmetra.Thermography.IRAccess.ImageTypes.Fusion)
                    || (currentImage != null && currentImage.ImageType == Selmetra.Thermography.IRAccess.ImageTypes.Panorama))
                {
                    // The image must implement IImageInfo for the cast to give a file name.
                    var fileName = IOPath.GetFileNameWithoutExtension((currentImage as SVComponents.IImageInfo).FileName);
                    var exportFileName = this.PrepareFilePath(exportFolder, fileName, extension, imageFileNames);
                    int exportStatus = this.ExportAsData(currentImage, exportFileName, dataFormat, includeMarkers, markersOnly, processOverWriteMessage);
                    if (exportStatus == EXPORTIMAGE_SUCCESS)
                    {
                        imageFileNames.Add(exportFileName);
                    }

                    // check the status of the export image for success
                    if (this.PrepareExportMeasurementResult(exportStatus, exportFileName, errorInfoBuilder))
                    {
                        count++;
                    }
                }
            }

            return this.PrepareReturnInformation(errorInfoBuilder, count);
        }

        /// <summary>
        /// The ExportDataTable.
        /// </summary>
        /// <param name="filePath">The filePath<see cref="string"/>.</param>
        /// <param name="table">The table<see cref="CatelDataTable"/>.</param>
        /// <param name="graphType">The graphType<see cref="GraphType"/>.</param>
        /// <returns>The <see cref="ExportDataTableResult"/>.</returns>
        public ExportDataTableResult ExportDataTable(string filePath, CatelDataTable table, GraphType graphType)
        {
            try
            {
                // Invalid characters are checked before emptiness, because the check treats null
                // and empty as having no invalid characters.
                if (this.FilePathHasInvalidChars(filePath))
                {
                    return ExportDataTableResult.PathInvalidExcpetion;
                }
                else if (filePath == string.Empty)
                {
                    return ExportDataTableResult.PathEmpty;
                }
                else if (table == null)
                {
                    return ExportDataTableResult.NullTable;
                }

                // The first line is the graph type, and the second holds the column names. Values
                // are joined with commas as they are, without quoting.
                List<string> lines = new List<string> { graphType.ToString() };
                string[] columns = table.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToArray();
                string line = string.Join(",", columns);
                lines.Add(line);

                var tableRows = table.AsEnumerable().Select(row =>
                {
                    return string.Join(",", row.ItemArray);
                });
                lines.AddRange(tableRows);
                ZenmeRexLogger.Logger.LogDebug("ExportDataTable FilePath: " + filePath);
                // Overwrites any existing file at the path.
                IOFile.WriteAllLines(filePath, lines);
                ZenmeRexLogger.Logger.LogDebug("WriteAllLines complete");
                return ExportDataTableResult.Success;
            }
            catch (UnauthorizedAccessException)
            {
                return ExportDataTableResult.UnAuthorizedExcpetion;
            }
            catch (ArgumentException)
            {
                return ExportDataTableResult.PathInvalidExcpetion;
            }
            catch (System.IO.PathTooLongException)
            {
                return ExportDataTableResult.PathTooLongException;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The FilePathHasInvalidChars.
        /// </summary>
        /// <param name="path">The path<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool FilePathHasInvalidChars(string path)
        {
            // Null or empty input returns false, so the empty-path case is reported by the
            // caller's next check.
            return !string.IsNullOrEmpty(path) && !(path.IndexOfAny(IOPath.GetInvalidPathChars()) < CONST_ZERO);
        }
    }
}
