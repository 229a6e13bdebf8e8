/*
 * Fills the placeholder view models of an acoustic measurement report. PopulateReportData walks
 * the detail ids with a slot number that starts at 1. For each id it loads the limited details
 * into a shared field, then PrepareData fills that slot's title, image, photo notes, image info
 * and text notes. Keys are a fixed text plus the slot number, such as "IR Image2", and entries
 * with nothing to show are removed from the dictionary. OnDispose later disposes the remaining
 * view models by matching the same key texts.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Catel.IoC;
using ZenmeRex.Desktop.Services.Base;
using ZenmeRex.Desktop.Services.Default.AcousticReport.Interface;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Desktop.ViewModels.Report_Generation.Default;
using ZenmeRex.Logger;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using Size = System.Drawing.Size;

namespace ZenmeRex.Desktop.Services.Default.AcousticReport.Default
{
    public class AcousticMeasurementReportDataGenerationService : ImageMeasurementReportDataGenerationService, IAcousticMeasurementReportDataGenerationService
    {
        #region private fields
        /// <summary>
        /// Resolved once in the constructor through the service locator and the services factory;
        /// used for photo notes, image info and text notes.
        /// </summary>
        private readonly IAcousticMeasurementService _acousticMeasurementService;
        /// <summary>
        /// Holds only the measurement being prepared; each loop step overwrites it before
        /// PrepareData reads it.
        /// </summary>
        private IThermalReportMeasurementData _thermalReportData;
        #endregion

        #region Constructors

        public AcousticMeasurementReportDataGenerationService()
        {
            _acousticMeasurementService = this.GetServiceLocator().ResolveType<IFcServicesFactory>().GetFcService<IAcousticMeasurementService>();
        }

        #endregion

        #region Overrides

        protected override void PopulateReportData()
        {
            // The slot number rises once per id, on failure too, so every later measurement keeps
            // the slot that matches its position.
            int i = 1;
            foreach (var measurementDetailId in _measurementDetailIds)
            {
                try
                {
                    _thermalReportData =
                        _measurementService
                            .RetrieveLimitedMeasurementDetailsByDetailIds(new List<string>() { measurementDetailId })
                            .FirstOrDefault();

                    PrepareData(i);
                    i++;
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("Issue with loading the measurement " + _measurementDetail?.OriginalFileName, e);
                    CleanUpData(i);
                    i++;
                }
            }

            // After the loop, i is one past the last slot used. For example, two ids leave i at 3,
            // and 3 is passed to DeleteMeasurementPlaceHolderWithNoData when it is within
            // MeasurementsPerPage.
            if (i <= MeasurementsPerPage)
                DeleteMeasurementPlaceHolderWithNoData(i);
        }

        /// <summary>
        /// Each step reads _thermalReportData set by the loop. When the lookup returned no item,
        /// that field is null, so the first step throws and the loop's catch logs the error and
        /// cleans up the slot.
        /// </summary>
        protected override void PrepareData(int i)
        {
            PrepareMeasurementTitles(_thermalReportData.OriginalName, i);
            PrepareIrImage(i);
            PreparePhotoNotes(i);
            PrepareImageInfo(i);
            PrepareMeasurementTextNotes(i);
        }

        private void PreparePhotoNotes(int i)
        {
            // Does nothing when photo notes are turned off in MeasurementOptions, and leaves any
            // placeholder as it is.
            if(!MeasurementOptions.HasPhotoNotes)
                return;

            if (_thermalReportMeasurementViewModelData.TryGetValue("Acoustic Photo Notes Image" + i, out var reportPhotoNote))
            {
                var photoNotes = _acousticMeasurementService.GetAcousticPhotoNotes(_thermalReportData.MeasurementDetailId);

                List<BitmapSource> bitmapImages = new List<BitmapSource>();
                foreach (var photoNote in photoNotes)
                {
                    // Each file is opened as a GDI+ bitmap only long enough to convert it; the
                    // using block disposes it after the conversion.
                    using (Bitmap notebitmap = new Bitmap(photoNote.PhotoNotePath))
                    {
                        BitmapSource BitImage = Is2Utils.ConvertIsiImageToBitmapImage(notebitmap);
                        bitmapImages.Add(BitImage);
                    }
                }

                // With no photo notes, the placeholder entry is removed rather than left empty.
                if (bitmapImages.Count > 0)
                {
                    (reportPhotoNote as ReportPhotoNoteViewModel).PhotoNotes = bitmapImages;
                }
                else
                {
                    _thermalReportMeasurementViewModelData.Remove("Acoustic Photo Notes Image" + i);
                }
            }
        }

        private void PrepareImageInfo(int i)
        {
            if (_thermalReportMeasurementViewModelData.TryGetValue("ImageInfo" + i, out var reportImageInfo))
            {
                // Adds one key-value row per info item. Unlike the other sections, an empty result
                // keeps the placeholder, with no rows.
                var imageInfos = _acousticMeasurementService.GetAcousticImageInfo(_thermalReportData.MeasurementDetailId);

                foreach (var keyValueModelImage in imageInfos)
                {
                    (reportImageInfo as ReportInfoViewModel).ImageInfoViewModels.Add(new KeyValueViewModel(keyValueModelImage));
                }
            }
        }

        private void PrepareMeasurementTextNotes(int i)
        {
            // Skipped when notes are disabled or the slot has no notes placeholder; otherwise an
            // empty notes list removes the placeholder.
            if (MeasurementOptions.HasNotes && _thermalReportMeasurementViewModelData.TryGetValue("Notes" + i, out var textNotesData))
            {
                var notes = _acousticMeasurementService.GetTextNotesByMeasurementId(_thermalReportData.MeasurementDetailId);

                if (notes.Any())
                {
                    (textNotesData as ReportNotesViewModel).Notes = new System.Collections.ObjectModel.ObservableCollection<ITextNoteData>(notes);
                }
                else
                {
                    _thermalReportMeasurementViewModelData.Remove("Notes" + i);
                }
            }
        }

        private void PrepareIrImage(int i)
        {
            if (_thermalReportMeasurementViewModelData.TryGetValue("IR Image" + i, out var irImage))
            {
                // A local file with a .jpg, .bmp or .png extension is shown directly and ends the
                // method; the extension check ignores case because it upper-cases first. Any other
                // path, or no path, falls through to the stored preview bytes.
                if (!string.IsNullOrEmpty(_thermalReportData.LocalFilePath))
                {
                    if (Path.GetExtension(_thermalReportData.LocalFilePath).ToUpper() == ".JPG"
                        || Path.GetExtension(_thermalReportData.LocalFilePath).ToUpper() == ".BMP"
                        || Path.GetExtension(_thermalReportData.LocalFilePath).ToUpper() == ".PNG")
                    {
                        using (Bitmap bitmap = new Bitmap(_thermalReportData.LocalFilePath))
                        {
                            using (Bitmap reSizedBitmap = ReDrawImage(bitmap, new Size(368, 230)))
                            {
                                BitmapSource BitImage = Is2Utils.ConvertIsiImageToBitmapImage(bitmap);
                                (irImage as ReportMeasurementImageViewModel).Source = BitImage;
                                return;
                            }
                        }
                    }
                }

                // Only a null preview removes the entry. An empty or undecodable preview sets
                // Source to null through GetImageFromPreviewBytes and keeps the entry.
                if (_thermalReportData.Preview != null)
                {
                    (irImage as ReportMeasurementImageViewModel).Source = GetImageFromPreviewBytes(_thermalReportData.Preview);
                }
                else
                {
                    _thermalReportMeasurementViewModelData.Remove("IR Image" + i);
                }
            }
        }

        /// <summary>
        /// Scales an image to fit inside the given size while keeping its aspect ratio, by using
        /// the smaller of the width and height ratios.
        /// </summary>
        private static Bitmap ReDrawImage(Bitmap imgToResize, Size size)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = ((float)size.Width / sourceWidth);
            nPercentH = ((float)size.Height / sourceHeight);
            // Example: fitting 1000x500 into 368x230 gives ratios 0.368 and 0.46, so 0.368 is used
            // and the result is 368x184; the int cast cuts off any fraction.
            if (nPercentH < nPercentW)
            {
                nPercent = nPercentH;
            }
            else
            {
                nPercent = nPercentW;
            }

            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            // The caller owns the returned bitmap and must dispose it.
            Bitmap resizedBitmap = new Bitmap(destWidth, destHeight);
            
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(resizedBitmap);
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            
            graphics.Dispose();

            return resizedBitmap;
        }

        /// <summary>
        /// Decodes encoded image bytes into a frozen BitmapImage. It returns null for null or empty
        /// input, and also returns null, after logging, when decoding throws.
        /// </summary>
        private BitmapSource GetImageFromPreviewBytes(byte[] previewBytes)
        {
            if (previewBytes == null || previewBytes.Length == 0)
                return null;

            try
            {
                var stream = new MemoryStream(previewBytes);
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = stream;
                // OnLoad makes EndInit read the whole stream into memory, so the image does not
                // depend on the stream afterward.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                // Freezing makes the image read-only and usable from threads other than the one
                // that created it.
                bitmapImage.Freeze();
                return bitmapImage;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetImageFromPreviewBytes", e);
                
                return null;
            }
        }

        #endregion

        #region Overrides
        protected override void OnDispose()
        {
            // The key text decides which view-model type is disposed. The photo notes check must
            // stay before the plain "Notes" check, because "Acoustic Photo Notes Image" also
            // contains "Notes".
            if (_thermalReportMeasurementViewModelData != null && _thermalReportMeasurementViewModelData.Any())
            {
                foreach (var key in _thermalReportMeasurementViewModelData.Keys)
                {
                    if (key.Contains("IR Image"))
                    {
                        (_thermalReportMeasurementViewModelData[key] as ReportMeasurementImageViewModel).Dispose();
                    }

                    else if (key.Contains("Acoustic Photo Notes Image"))
                    {
                        (_thermalReportMeasurementViewModelData[key] as ReportPhotoNoteViewModel).Dispose();
                    }

                    else if (key.Contains("ImageInfo"))
                    {
                        (_thermalReportMeasurementViewModelData[key] as ReportInfoViewModel).Dispose();
                    }
                    else if (key.Contains("Notes"))
                    {
                        (_thermalReportMeasurementViewModelData[key] as ReportNotesViewModel).Dispose();
                    }
                }
            }
        }
        #endregion
    }
}
