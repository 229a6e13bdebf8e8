/*
 * Batch-edits a set of thermal measurement images. It walks a list of selected measurement detail
 * IDs in windows and loads the image files into display models, either ahead of time on a
 * background task or one at a time. Each edit made to the batch is recorded in
 * ImageChangeHistoryDict. On save, SaveAllImages splits the details into chunks of 50, and
 * ProcessSave reuses images already held by the display lists or loads them from disk, replays the
 * recorded edits onto a fresh model per file and saves it. Files not currently shown also get JPEG
 * previews written to the database, while shown ones are queued in OnCloseItemsForPreviewUpdate.
 * The angle dictionary and the image loader cache are shared by loading and saving, and Dispose
 * ends use of the instance by clearing and nulling the collections.
 */
using Catel.Collections;
using Catel.IO;
using Catel.IoC;
using Catel.Services;

using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;

using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;


using ThermalImaging.Plugin.ViewModels;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace ThermalImaging.Plugin.Model
{
    public partial class BatchEditModel : ThermalImagingPluginViewModelBase, IDisposable
    {
        private readonly ISettingsManager _settingsManager;
        private readonly IApplicationMessageService _messageService;
        private readonly IDataAccessLayer _dataAccessLayer;
        /// <summary>
        /// Maps each selected measurement detail ID to a flag that GetValidMeasurementFromAllIDs
        /// sets to true when the ID is handed out moving forward and back to false when moving
        /// backward; the positions of its keys are the indexes that method walks.
        /// </summary>
        private Dictionary<string, bool> _validMeasurementDictionary;

        /// <summary>
        /// Models loaded by PrepareImagesInAdvance with PickImages.PreviuosItems; ProcessSave
        /// reuses their loaded images and queues their saved copies in OnCloseItemsForPreviewUpdate
        /// instead of writing previews to the database.
        /// </summary>
        private List<IsiImageSourceModel> _previousModels;
        /// <summary>
        /// Models loaded by PrepareImagesInAdvance with PickImages.DisplayItems; ProcessSave treats
        /// them the same way as PreviuosModels, checking them after that list.
        /// </summary>
        private List<IsiImageSourceModel> _displayItems;
        /// <summary>
        /// Models saved by ProcessSave whose images were held by itemSourceMeasIDs, PreviuosModels
        /// or DisplayItems; SaveAllImages empties it at the start of each save run.
        /// </summary>
        private List<IrImageSourceModel> _onCloseItemsForPreviewUpdate;


        /// <summary>
        /// The details passed to the constructor; GetMatchedMeasurementDetails looks IDs up here
        /// and SaveAllImages iterates over it in chunks.
        /// </summary>
        private IList<IMeasurementDetail> _validMeasurementDetails;
        /// <summary>
        /// One entry per kind of edit applied to the whole batch; the Apply methods copy only the
        /// keys present, and only when the boxed value has the type they test for.
        /// </summary>
        private Dictionary<ImageChangeType, object> _imageChangeHistoryDict;
        /// <summary>
        /// Consulted first by ProcessSave, before PreviuosModels and DisplayItems, when looking for
        /// an already loaded image.
        /// </summary>
        private IList<IsiImageSourceModel> _itemSourceMeasIDs;
        /// <summary>
        /// Task started by PrepareNextItems; nothing in this class awaits it, so callers reach its
        /// result through ReadyItems.
        /// </summary>
        private Task<ConcurrentDictionary<string, IsiImageSourceModel>> _readyItems;
        /// <summary>
        /// Original image angle per measurement detail ID; filled with TryAdd, so the first angle
        /// recorded for an ID is kept and later loads of the same ID do not replace it.
        /// </summary>
        public ConcurrentDictionary<string, float> _imageAngleDictionary;

        #region Tasks


        /// <summary>
        /// Loads every detail's image file on a background task, then replaces the contents of
        /// DisplayItems or PreviuosModels (chosen by imagePick) with the loaded models and returns
        /// them keyed by measurement detail ID. A file that fails to load or yields null is logged
        /// or skipped and is missing from the result; an exception outside the per-item handling is
        /// logged and whatever was loaded so far is returned.
        /// </summary>
        public async Task<ConcurrentDictionary<string, IsiImageSourceModel>> PrepareImagesInAdvance(IList<IMeasurementDetail> details, PickImages imagePick)
        {
            ConcurrentDictionary<string, IsiImageSourceModel> items = new ConcurrentDictionary<string, IsiImageSourceModel>();
            
            try
            {
                await AsyncUtils.ExecuteAsync(() =>
                {
                    details.ForEach(data =>
                    {
                        try
                        {
                            IsiImageSourceModel isiImage = null;
                            var fileInfo = ImageLoaderEx.LoadImage(data?.MeasFilePath);
                            if (fileInfo != null)
                            {
                                isiImage = new IsiImageSourceModel(fileInfo, data, Temp_Unit,false);
                                // Records the image's angle next to the model so ProcessSave can
                                // restore it later; an ID already present keeps its earlier angle.
                                if (isiImage != null && isiImage.MeasurementDetailId != string.Empty)
                                    _imageAngleDictionary?.TryAdd(isiImage.MeasurementDetailId, isiImage.Angle);
                                // TryAdd keeps the first model for a duplicate ID; a null
                                // MeasDetailId makes ConcurrentDictionary.TryAdd throw
                                // ArgumentNullException, which the catch below logs before the
                                // loop goes on with the next detail.
                                items?.TryAdd(data?.MeasDetailId, isiImage);
                            }
                        }
                        catch (OutOfMemoryException ex)
                        {
                            ZenmeRexLogger.Logger.LogException($"Exception in PrepareImagesInAdvance:", ex);
                        }
                        catch (Exception ex)
                        {
                            ZenmeRexLogger.Logger.LogException($"Exception in PrepareImagesInAdvance\nImageName:{data?.MeasFilePath}", ex);
                        }
                        finally
                        {
                            // Collecting, waiting for finalizers, then collecting again also
                            // reclaims objects freed by those finalizers, keeping memory down
                            // between large image loads; the same sequence ends the other load,
                            // save and clear paths in this class.
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                            GC.Collect();
                        }

                    });
                });

                // The lists are filled in the dictionary's enumeration order, which
                // ConcurrentDictionary does not tie to the order of details.
                if(imagePick == PickImages.DisplayItems)
                {
                    DisplayItems?.Clear();
                    foreach (var item in items)
                    {
                        DisplayItems?.Add(item.Value);
                    }
                }
                else
                {
                    // Any value other than DisplayItems, i.e. PickImages.PreviuosItems, refills
                    // PreviuosModels.
                    PreviuosModels?.Clear();
                    foreach (var item in items)
                    {
                        PreviuosModels?.Add(item.Value);
                    }
                }

                return items;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"Exception in PrepareImagesInAdvance", ex);
                return items;
            }
        }

        #endregion Tasks

        #region Task Methods

        /// <summary>
        /// Replays the batch's recorded edits onto a model before it is saved. Palette and
        /// Saturation are assigned with "as", so a stored value of another type sets null;
        /// UltraContrast is applied only when the image is an IRadiometricPalette that supports it.
        /// Ranges need a boxed double, so a boxed int 30 stored for LowRange is ignored.
        /// DeleteMarker entries are not read here.
        /// </summary>
        private void ApplyChangesToModel(IrImageSourceModel item)
        {
            if (item == null) return;

            object changedValue = null;
            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.Palette, out changedValue))
            {
                item.Palette = changedValue as ImageSourcePaletteModel;
            }

            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.Saturation, out changedValue))
            {
                item.Saturation = changedValue as Saturation;
            }

            IRadiometricPalette presetPalette = item.Image as IRadiometricPalette;
            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.UltraContrast, out changedValue) && changedValue is bool && presetPalette != null && presetPalette.SupportsUltracontrast)
            {
                item.UltraContrastEnabled = Convert.ToBoolean(changedValue);
            }
            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.LowRange, out changedValue) && changedValue is double)
                item.LowRange = Convert.ToDouble(changedValue);

            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.HighRange, out changedValue) && changedValue is double)
                item.HighRange = Convert.ToDouble(changedValue);

            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.AutoScale, out changedValue) && changedValue is bool)
            {
                item.IsAutoScale = Convert.ToBoolean(changedValue);
            }

            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.DisplayMarker, out changedValue) && changedValue is bool)
            {
                item.IsDisplayMarker = Convert.ToBoolean(changedValue);
            }
        }

        /// <summary>
        /// Saves one chunk of details in two passes: the first collects a loaded IsiImage per
        /// existing file into isiImages, the second builds a model from it, restores the angle,
        /// replays the batch edits and saves. Per-file failures are logged and the loop goes on;
        /// the GC sequence in finally runs even when an exception escapes.
        /// </summary>
        private void ProcessSave(IList<IMeasurementDetail> measurementDetails, int takeCount, int index)
        {
            IList<IMeasurementDetail> _measDetails = measurementDetails;
            ParallelOptions _parallelOptions = new ParallelOptions() { MaxDegreeOfParallelism = Environment.ProcessorCount > 1 ? Environment.ProcessorCount - 1 : 1 };
            try
            {
                ConcurrentDictionary<string, IsiImage> isiImages = new ConcurrentDictionary<string, IsiImage>();
                #region Preload iamges

                // Preload pass: an image already loaded by itemSourceMeasIDs, PreviuosModels or
                // DisplayItems is reused, searched in that order; only otherwise is the file
                // loaded from disk and its angle stored.
                foreach (var mdetail in _measDetails)
                {
                    if (mdetail != null && File.Exists(mdetail.MeasFilePath))
                    {
                        try
                        {
                            if (itemSourceMeasIDs.Any(x => x.MeasurementDetailId == mdetail.MeasDetailId))
                            {
                                AddPreparedListImages(isiImages, itemSourceMeasIDs, mdetail.MeasDetailId);
                            }
                            else if (PreviuosModels.Any(x => x.MeasurementDetailId == mdetail.MeasDetailId))
                            {
                                AddPreparedListImages(isiImages, PreviuosModels, mdetail.MeasDetailId);
                            }
                            else if (DisplayItems.Any(x => x.MeasurementDetailId == mdetail.MeasDetailId))
                            {
                                AddPreparedListImages(isiImages, DisplayItems, mdetail.MeasDetailId);
                            }
                            else
                            {
                                var fileInfo = ImageLoaderEx.LoadImage(mdetail.MeasFilePath);
                                if (fileInfo?.LoadableObject != null)
                                {
                                    if (mdetail.MeasDetailId != null)
                                    {
                                        isiImages.TryAdd(mdetail.MeasDetailId, fileInfo);

                                        // TryAdd does not replace an angle recorded earlier by
                                        // LoadImageModels or PrepareImagesInAdvance for the same
                                        // ID.
                                        _imageAngleDictionary.TryAdd(mdetail.MeasDetailId, fileInfo.Angle); // Stored original angle
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // A failed load is logged and its file evicted from the loader cache,
                            // so the second pass finds no image for that ID.
                            ZenmeRexLogger.Logger.LogException($"BatchEditException:\nMethodName: ProcessSave\nImagePath:{mdetail.MeasFilePath}\nExceptionDetail:", ex);
                            ImageLoaderEx.UnloadImage(mdetail.MeasFilePath);
                            ImageLoaderEx.Cache.Remove(mdetail.MeasFilePath);
                        }

                    }
                }
                #endregion Preload images

                _parallelOptions = new ParallelOptions() { MaxDegreeOfParallelism = Environment.ProcessorCount > 1 ? Environment.ProcessorCount - 1 : 1 };
                foreach (var mDetail in _measDetails)
                {
                    if (mDetail != null && File.Exists(mDetail.MeasFilePath))
                    {
                        try
                        {
                            // If the preload pass stored nothing for this ID, isiImage stays null
                            // and the model is built without an image.
                            isiImages.TryGetValue(mDetail.MeasDetailId, out IsiImage isiImage);

                            float angle;

                            IrImageSourceModel item = new IsiImageSourceModel(isiImage, mDetail, Temp_Unit,true); //Load without image

                            if (mDetail.MeasDetailId != null)
                            {
                                // A missing angle leaves angle at 0, so the image angle is set to
                                // 0.
                                _imageAngleDictionary.TryGetValue(mDetail.MeasDetailId, out angle);
                                item.SetImageAngle(angle);
                            }

                            // Edits are replayed after the angle is set and before marker colours
                            // and the image are saved, so the saved file carries the batch
                            // changes.
                            ApplyChangesToModel(item);

                            item.SaveMarkersColors(); // For marker colors saving to db

                            item.SaveImage();

                            // Items also held by a display list are queued in
                            // OnCloseItemsForPreviewUpdate with no preview written here, and their
                            // files stay in the loader cache because those lists still hold them.
                            if (this.itemSourceMeasIDs.Any(x => x.MeasurementDetailId == mDetail.MeasDetailId))
                            {
                                OnCloseItemsForPreviewUpdate.Add(item);
                            }
                            else if (PreviuosModels.Any(x => x.MeasurementDetailId == mDetail.MeasDetailId))
                            {
                                OnCloseItemsForPreviewUpdate.Add(item);
                            }
                            else if (DisplayItems.Any(x => x.MeasurementDetailId == mDetail.MeasDetailId))
                            {
                                OnCloseItemsForPreviewUpdate.Add(item);
                            }
                            else
                            {
                                // Files not held elsewhere get their previews written to the
                                // database and are then unloaded and evicted, so the cache does
                                // not keep every file of the batch.
                                SaveImageToDB(item as IsiImageSourceModel);

                                ImageLoaderEx.UnloadImage(mDetail.MeasFilePath);
                                ImageLoaderEx.Cache.Remove(mDetail.MeasFilePath);
                            }
                        }
                        catch (Exception ex)
                        {
                            // On failure, the names of processes FileLockUtil reports as holding
                            // the file are logged at debug level, then the exception; the loop
                            // continues with the next detail.
                            List<Process> WhoIsLockingFile = FileLockUtil.WhoIsLocking(mDetail.MeasFilePath);
                            foreach (Process p in WhoIsLockingFile)
                            {
                                ZenmeRexLogger.Logger.LogDebug(p.ProcessName);
                            }
                            ZenmeRexLogger.Logger.LogException($"BatchEditException:\nMethodName: ProcessSave\nImagePath:{mDetail.MeasFilePath}\nExceptionDetail:", ex);
                        }

                    }
                }
                // Drops this chunk's image map before the next chunk is processed.
                isiImages.Clear();
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        /// Returns the first detail whose MeasDetailId matches, or null;
        /// GetValidMeasurementFromAllIDs passes over null results.
        /// </summary>
        private IMeasurementDetail GetMatchedMeasurementDetails(string MeasID)
        {
            var measdetail = validMeasurementDetails.FirstOrDefault(x => x.MeasDetailId == MeasID);
            return measdetail;
        }

        /// <summary>
        /// Every selected ID starts as false. A null list leaves the dictionary empty; a repeated
        /// ID makes Dictionary.Add throw ArgumentException, which propagates out of the
        /// constructor.
        /// </summary>
        private void InitializeMeasurementStatusDictionary(IList<string> selectedItems)
        {
            if (selectedItems == null)
                return;

            foreach (var item in selectedItems)
            {
                ValidMeaurementIDStatusDict.Add(item, false);
            }
        }

        /// <summary>
        /// Copies the image of the first model with that ID into isiImages only when its
        /// LoadableObject is present; otherwise nothing is added, and ProcessSave's second pass
        /// builds that model without an image.
        /// </summary>
        private void AddPreparedListImages(ConcurrentDictionary<string, IsiImage> isiImages, IList<IsiImageSourceModel> MeasIds, string measId)
        {
            List<IsiImageSourceModel> Items = MeasIds.Where(x => x.MeasurementDetailId == measId).ToList();
            if (Items != null && Items.Count > 0)
            {
                if (((IrImageSourceModel)Items[0])?.Image?.LoadableObject != null)
                    isiImages.TryAdd(measId, (Items[0]).Image);
            }
        }

        /// <summary>
        /// The data access call gets isSynced true only when the detail is marked
        /// FcCloudMeasurement.Yes, plus the detail's ModifiedDate; when the data access layer is
        /// null no call is made. detail must not be null.
        /// </summary>
        private void ProcessMeasurementDetailPreviewAndDataStatus(string measurementDetailId, byte[] bytes, IMeasurementDetail detail, IThermalImagePreviewDetails thermalImagePreviewDetails)
        {
            bool isSynced = (detail.FcCloudMeasurement == FcCloudMeasurement.Yes);
            _dataAccessLayer?.UpdateMeasurementDetailPreviewByIdAndDataStatus(measurementDetailId, bytes, isSynced, detail.ModifiedDate, thermalImagePreviewDetails);
        }

        /// <summary>
        /// Encodes the source as a single-frame JPEG with WPF's JpegBitmapEncoder and returns the
        /// encoded bytes.
        /// </summary>
        private byte[] getByteArrayFromImage(BitmapSource bitmapSource)
        {
            byte[] bytes;
            var jpegEncoder = new JpegBitmapEncoder();
            jpegEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            using (var stream = new System.IO.MemoryStream())
            {
                jpegEncoder.Save(stream);
                bytes = stream.ToArray();
            }
            return bytes;
        }



        /// <summary>
        /// Generates the thermal image with scale.
        /// </summary>
        /// <param name="isiImageSourceModel">The isi image source model.</param>
        /// <returns></returns>
        private byte[] GenerateThermalImageWithScale(IsiImageSourceModel isiImageSourceModel)
        {
            Bitmap bitmap = GetIs2BitMap(true, isiImageSourceModel);
            byte[] bytes;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, ImageFormat.Jpeg);
                bytes = memoryStream.ToByteArray();
            }
            return bytes;
        }

        /// <summary>
        /// Gets the iS2 bit map.
        /// </summary>
        /// <param name="includeTemperatureScale">if set to <c>true</c> [include temperature scale].</param>
        /// <param name="isiImageSourceModel">The isi image source model.</param>
        /// <returns></returns>
        private Bitmap GetIs2BitMap(bool includeTemperatureScale, IsiImageSourceModel isiImageSourceModel)
        {
            // A camera model name starting with "ti100", in any letter case, sets the isDouble
            // flag passed to Is2Utils; the name must be present because ToLower is called on it.
            string imageModelName = isiImageSourceModel.IrImg?.CameraInfo?.ModelName;
            bool isDouble = false;
            if (imageModelName.ToLower().StartsWith("ti100")) isDouble = true;
            // Renders from the measurement's file path, not from the in-memory model.
            Bitmap bitmap = Is2Utils.GetIs2Bitmap(isiImageSourceModel.MeasurementDetail.MeasFilePath, includeTemperatureScale, Temp_Unit,isDouble,true);
            return bitmap;
        }

        /// <summary>
        /// Builds a preview record under a fresh GUID: six JPEGs, one per temperature unit with and
        /// without the scale, plus the visible-light image, all rendered from the same wrapper. The
        /// wrapper must still hold its image, which is why SaveImageToDB loads it before this call
        /// and unloads it after.
        /// </summary>
        private IThermalImagePreviewDetails CreateThermalImagePreviewDetails(string measurementDetailId, IIsiImageWrapper isiImageWrapper)
        {
            IThermalImagePreviewDetails thermalImagePreviewDetails = new ThermalImagePreviewDetails();
            thermalImagePreviewDetails.PreviewDetailId = Guid.NewGuid().ToString();
            thermalImagePreviewDetails.MeasurementDetailId = measurementDetailId;

            thermalImagePreviewDetails.CelsiusPreview = GenerateThermalImagePreview(false, TEMP_UNIT.CELSIUS, isiImageWrapper);
            thermalImagePreviewDetails.FahrenheitPreview = GenerateThermalImagePreview(false, TEMP_UNIT.FAHRENHEIT, isiImageWrapper);
            thermalImagePreviewDetails.KelvinPreview = GenerateThermalImagePreview(false, TEMP_UNIT.KELVIN, isiImageWrapper);
            thermalImagePreviewDetails.CelsiusPreviewWithScale = GenerateThermalImagePreview(true, TEMP_UNIT.CELSIUS, isiImageWrapper);
            thermalImagePreviewDetails.FahrenheitPreviewWithScale = GenerateThermalImagePreview(true, TEMP_UNIT.FAHRENHEIT, isiImageWrapper);
            thermalImagePreviewDetails.KelvinPreviewWithScale = GenerateThermalImagePreview(true, TEMP_UNIT.KELVIN, isiImageWrapper);

            thermalImagePreviewDetails.VisibleLightImage = GenerateVisibleLightImage(isiImageWrapper);

            return thermalImagePreviewDetails;
        }

        /// <summary>
        /// Renders from the wrapper's loaded IsiImage rather than a file path, using the same
        /// "ti100" rule as GetIs2BitMap, and returns the bitmap as JPEG bytes.
        /// </summary>
        private byte[] GenerateThermalImagePreview(bool isIncludeTempScale, TEMP_UNIT tempUnit, IIsiImageWrapper isiImageWrapper)
        {
            string imageModelName = isiImageWrapper.ImageInfoWrapper.Model;
            bool isDouble = false;
            if (imageModelName.ToLower().StartsWith("ti100")) isDouble = true;
            Bitmap bitmap = Is2Utils.GetIs2BitmapForEditWindow(isiImageWrapper.IsiImage, isIncludeTempScale, tempUnit, isDouble,true);

            byte[] bytes;
            //Convert bitmap to stream
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, ImageFormat.Jpeg);
                bytes = memoryStream.ToByteArray();
            }
            return bytes;
        }

        #endregion Task Methods

        /// <summary>
        /// CtorViewModel
        /// </summary>
        public BatchEditModel( IList<IMeasurementDetail> measurementDetails, IList<string> selectedItems)
        {
            // Services are resolved through the service locator; the data access layer comes from
            // the database access factory.
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();

            var databaseAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = databaseAccessFactory.GetDataAccessLayer<IDataAccessLayer>();

            // The status dictionary must exist before InitializeMeasurementStatusDictionary fills
            // it from selectedItems.
            _validMeasurementDictionary = new Dictionary<string, bool>();
            _imageChangeHistoryDict = new Dictionary<ImageChangeType, object>();
            _itemSourceMeasIDs = new List<IsiImageSourceModel>();
            _validMeasurementDetails = measurementDetails;
            InitializeMeasurementStatusDictionary(selectedItems);
            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();
            // Temp_Unit is read once from settings and used for every model and preview built
            // afterwards.
            Temp_Unit = CommonHelperFunctions.GetTempUnit(_settingsManager.SpecifiedTemparatureUnit);
            _previousModels = new List<IsiImageSourceModel>();
            _displayItems = new List<IsiImageSourceModel>();
            _onCloseItemsForPreviewUpdate = new List<IrImageSourceModel>();
            _imageAngleDictionary = new ConcurrentDictionary<string, float>();
        }

        public ConcurrentDictionary<string, float> ImageAngleDictionary => _imageAngleDictionary;

        public IList<IsiImageSourceModel> PreviuosModels => _previousModels;

        public IList<IsiImageSourceModel> DisplayItems => _displayItems;

        public IList<IrImageSourceModel> OnCloseItemsForPreviewUpdate => _onCloseItemsForPreviewUpdate;

        public Dictionary<string, bool> ValidMeaurementIDStatusDict => _validMeasurementDictionary;

        public Task<ConcurrentDictionary<string, IsiImageSourceModel>> ReadyItems => _readyItems;

        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        public TEMP_UNIT Temp_Unit { get; }

        public IList<IMeasurementDetail> validMeasurementDetails => _validMeasurementDetails;

        public Dictionary<ImageChangeType, object> ImageChangeHistoryDict => _imageChangeHistoryDict;

        public IList<IsiImageSourceModel> itemSourceMeasIDs => _itemSourceMeasIDs;

        /// <summary>
        /// Selects which list PrepareImagesInAdvance refills.
        /// </summary>
        public enum PickImages
        {
            DisplayItems,
            PreviuosItems
        }

        /// <summary>
        /// Keys of ImageChangeHistoryDict, one per kind of batch edit.
        /// </summary>
        public enum ImageChangeType
        {
            Palette,
            Saturation,
            UltraContrast,
            DeleteMarker,
            AutoScale,
            LowRange,
            HighRange,
            DisplayMarker,
        }

        /// <summary>
        /// Direction in which GetValidMeasurementFromAllIDs walks the status dictionary keys.
        /// </summary>
        public enum ReadDirection
        {
            Forward,
            Backward
        }

        /// <summary>
        /// Writes a model's preview and data status to the database. The edited thermal image is
        /// rendered through SaveThermalImage and JPEG-encoded as the main preview, then the
        /// per-unit previews are rendered from the file. A null model is ignored.
        /// </summary>
        public void SaveImageToDB(IsiImageSourceModel imageModel)
        {
            if (imageModel == null) return;
            var bitmapSource = imageModel.SaveThermalImage(true, true, null);

            var thermalImagePreview = getByteArrayFromImage(bitmapSource);
            // The shared IsiImageWrapper.Instance is loaded with the file so
            // CreateThermalImagePreviewDetails can render from it, then unloaded and disposed
            // before the database write.
            var wrapper = IsiImageWrapper.Instance;
            wrapper.LoadImage(imageModel.MeasurementDetail.MeasFilePath);

            var thermalImagePreviewDetails = CreateThermalImagePreviewDetails(((IrImageSourceModel)imageModel)?.MeasurementDetailId, wrapper);

            wrapper.UnLoadImage();
            wrapper.Dispose();
            ProcessMeasurementDetailPreviewAndDataStatus(((IrImageSourceModel)imageModel)?.MeasurementDetailId, thermalImagePreview, ((IrImageSourceModel)imageModel)?.MeasurementDetail, thermalImagePreviewDetails);
        }


        /// <summary>
        /// Loads one measurement into a view model for display, recording its angle and copying
        /// name, capture date and marker visibility. Returns null on a missing file, a null load
        /// result or any failure, after showing a message for the missing file and failure cases.
        /// </summary>
        public IrImageSourceViewModel LoadImageModels(IMeasurementDetail measuerment)
        {
            if (measuerment != null && File.Exists(measuerment.MeasFilePath))
            {
                IsiImage imageFileInfo = null;
                float angle = 0.0f;
                try
                {
                    imageFileInfo = ImageLoaderEx.LoadImage(measuerment.MeasFilePath);
                    if (imageFileInfo == null) { return null; }
                    angle = imageFileInfo.Angle;
                    var item = new IsiImageSourceModel(imageFileInfo, measuerment, Temp_Unit,false);
                    // Angle is recorded first-wins, the same as in PrepareImagesInAdvance and
                    // ProcessSave.
                    if (item != null && item.MeasurementDetailId != string.Empty) _imageAngleDictionary.TryAdd(item.MeasurementDetailId, angle);
                    IrImageSourceViewModel irImageSourceViewModel = new IrImageSourceViewModel(item, angle);
                    if (irImageSourceViewModel != null)
                    {
                        irImageSourceViewModel.SelectedImageName = measuerment.OriginalFileName;
                        irImageSourceViewModel.SelectedImageModifiedDateTime = measuerment.CaptureDate.ToString();
                        // The loaded image must implement IMarkers; otherwise the cast throws
                        // InvalidCastException, which the general catch reports as a load failure.
                        irImageSourceViewModel.IsDisplayMarker = ((IMarkers)imageFileInfo).ShowMarkers;
                    }

                    return irImageSourceViewModel;
                }
                catch (OutOfMemoryException)
                {
                    // An out-of-memory failure shows a warning and returns null without evicting
                    // the file from the loader cache.
                    _messageService.Show(LanguageLookup.GetString("BATCH_OUT_OF_MEMEORY"), LanguageLookup.GetString("BATCH_EDITING_MULTIPLE_IMAGES"), MessageButton.OK, MessageImage.Warning);
                    return null;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException($"BatchEditException:\nMethodName: LaodImageModels\nImagePath:{measuerment.MeasFilePath}\nExceptionDetail:", ex);

                    // Other failures evict the file from the loader cache before the failure
                    // message is shown.
                    ImageLoaderEx.UnloadImage(measuerment.MeasFilePath);
                    ImageLoaderEx.Cache.Remove(measuerment.MeasFilePath);

                    string message = LanguageLookup.GetString("BATCH_LOAD_FAIL") + "\n" + measuerment.MeasFilePath;
                    _messageService.Show(message, LanguageLookup.GetString("BATCH_EDITING_MULTIPLE_IMAGES"), MessageButton.OK, MessageImage.Warning);
                    return null;
                }
                finally
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
            }
            else
            {
                // A null measurement also lands here; the ?. keeps the message from throwing, and
                // Wait blocks until the message box task completes.
                _messageService.Show(LanguageLookup.GetString("BATCH_EDITING_FILE_NOTEXISTS") + "\n" + measuerment?.MeasFilePath, "Error", MessageButton.OK, MessageImage.Error).Wait();
                return null;
            }
        }

        /// <summary>
        /// Releases a loaded image model. IrImageSourceViewModel is tested first: its markers are
        /// cleared, the file evicted, Source nulled, the image and IrImg disposed and IrImg set
        /// null. For IsiImageSourceModel the model itself is disposed as well. Any other T only
        /// triggers the GC sequence.
        /// </summary>
        public void ClearImageInstance<T>(T imageModel)
        {
            try
            {
                string path = string.Empty;
                if (imageModel is IrImageSourceViewModel)
                {
                    ClearMarkerInstances(imageModel as IrImageSourceViewModel);
                    path = (imageModel as IrImageSourceViewModel).MeasurementDetail.MeasFilePath;
                    ImageLoaderEx.UnloadImage(path);
                    ImageLoaderEx.Cache.Remove(path);

                    (imageModel as IrImageSourceViewModel).Source = null;

                    (imageModel as IrImageSourceViewModel)?.Image?.SafeDispose();
                    (imageModel as IrImageSourceViewModel)?.IrImg?.Dispose();
                    (imageModel as IrImageSourceViewModel).IrImg = null;
                }
                else if (imageModel is IsiImageSourceModel)
                {
                    path = (imageModel as IsiImageSourceModel).MeasurementDetail.MeasFilePath;
                    ImageLoaderEx.UnloadImage(path);
                    ImageLoaderEx.Cache.Remove(path);

                    (imageModel as IsiImageSourceModel).Source = null;

                    (imageModel as IsiImageSourceModel)?.Image?.SafeDispose();
                    (imageModel as IsiImageSourceModel)?.IrImg?.Dispose();
                    (imageModel as IsiImageSourceModel)?.Dispose();
                }
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        /// Clears and then nulls both the view's marker controls and the underlying model's
        /// markers; a view model whose _model is null only has its controls released.
        /// </summary>
        public void ClearMarkerInstances(IrImageSourceViewModel viewModel)
        {
            if (viewModel == null) return;

            viewModel.MarkerControls?.Clear();

            viewModel.MarkerControls = null;

            if (viewModel._model != null)
            {
                viewModel._model.Markers?.Clear();
                viewModel._model.Markers = null;
            }
        }

        /// <summary>
        /// For starting batch editing absolute measurementids will be picked as per direction and number of image requested
        /// </summary>
        /// <param name="numberOfItemsToBeTaken"></param>
        /// <param name="index"></param>
        /// <param name="readDirection"></param>
        /// <returns></returns>
        public IList<IMeasurementDetail> GetValidMeasurementFromAllIDs(int numberOfItemsToBeTaken, int index, ReadDirection readDirection, bool isUpdateSkip = false)
        {
            // Walks the status dictionary keys by position from index, adding the matching detail
            // for each key until numberOfItemsToBeTaken are collected or the end or start of the
            // keys is reached. Unless isUpdateSkip is set, forward marks flags true and backward
            // false. Example: 10 keys, index 4, take 3, Forward gives positions 4, 5, 6; Backward
            // with index 6 gives 6, 5, 4 in that order.
            IList<IMeasurementDetail> idsFromAllIds = new List<IMeasurementDetail>();

            var validID = index;

            if (readDirection == ReadDirection.Forward)
            {

                do
                {
                    // Forward stops only when validID equals Count, so index must be between 0 and
                    // Count; a larger index makes ElementAt throw ArgumentOutOfRangeException.
                    // Because the count check is at the end of the do-while, one position is
                    // examined even when 0 items are requested.
                    if (ValidMeaurementIDStatusDict.Count == validID)
                    {
                        break;
                    }

                    IMeasurementDetail item = GetMatchedMeasurementDetails(ValidMeaurementIDStatusDict.Keys.ElementAt(validID));

                    // Keys without a matching detail are passed over without counting toward
                    // numberOfItemsToBeTaken, so the walk goes on further, and the result can hold
                    // fewer items when the end is reached.
                    if (item != null)
                    {
                        idsFromAllIds.Add(item);

                        if (!isUpdateSkip)
                            ValidMeaurementIDStatusDict[item.MeasDetailId] = true;
                    }

                    validID++;
                }
                while (idsFromAllIds.Count < numberOfItemsToBeTaken);
            }
            else
            {
                do
                {
                    // Backward stops below 0; index must not exceed Count - 1, since ElementAt
                    // throws for positions past the end.
                    if (validID < 0)
                    {
                        break;
                    }
                    IMeasurementDetail item = GetMatchedMeasurementDetails(ValidMeaurementIDStatusDict.Keys.ElementAt(validID));

                    if (item != null)
                    {
                        idsFromAllIds.Add(item);
                        if (!isUpdateSkip)
                            ValidMeaurementIDStatusDict[item.MeasDetailId] = false;
                    }

                    validID--;
                }
                while (idsFromAllIds.Count < numberOfItemsToBeTaken);
            }
            return idsFromAllIds;
        }

        /// <summary>
        /// Saves all details in chunks of 50, dropping details whose file no longer exists before
        /// each chunk reaches ProcessSave. Example: 120 details give Math.Ceiling(2.4) = 3 chunks,
        /// covering 0-49, 50-99 and 100-119. Start and end times are logged as warnings.
        /// </summary>
        public void SaveAllImages()
        {
            try
            {
                
                ZenmeRexLogger.Logger.LogWarning("BatchEdit:Save_StartTime:" + DateTime.Now.ToLongTimeString());

                double count = Math.Ceiling((validMeasurementDetails.Count / 50.0));
                int index = 0;

                OnCloseItemsForPreviewUpdate.Clear();


                for (int i = 1; i <= count; i++)
                {
                    List<IMeasurementDetail> mdetails = validMeasurementDetails.Skip(index).Take(50).Where(x => File.Exists(x.MeasFilePath)).ToList();
                    ProcessSave(mdetails, mdetails.Count(), index);
                    index = index + 50;
                }
                
                ZenmeRexLogger.Logger.LogWarning("BatchEdit:Save_EndTime:" + DateTime.Now.ToLongTimeString());
            }
            catch (OutOfMemoryException)
            {
                // Out of memory stops the remaining chunks and sets the flag; other exceptions are
                // handled per file inside ProcessSave.
                isOutOfmemoryExcpetion = true;
            }
        }
        /// <summary>
        /// Set by SaveAllImages on OutOfMemoryException and not reset anywhere in this class.
        /// </summary>
        public bool isOutOfmemoryExcpetion = false;


        /// <summary>
        /// Same replay as ApplyChangesToModel, for a view model being displayed; DisplayMarker
        /// entries are not applied here.
        /// </summary>
        public void ApplyChangesToViewModel(IrImageSourceViewModel item)
        {
            if (item == null) return;

            object changedValue = null;
            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.Palette, out changedValue))
            {
                item.Palette = changedValue as ImageSourcePaletteModel;
            }

            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.Saturation, out changedValue))
            {
                item.Saturation = changedValue as Saturation;
            }

            IRadiometricPalette presetPalette = item.Image as IRadiometricPalette;
            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.UltraContrast, out changedValue) && changedValue is bool && presetPalette != null && presetPalette.SupportsUltracontrast)
            {
                item.UltraContrastEnabled = Convert.ToBoolean(changedValue);
            }
            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.LowRange, out changedValue) && changedValue is double)
                item.LowRange = Convert.ToDouble(changedValue);

            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.HighRange, out changedValue) && changedValue is double)
                item.HighRange = Convert.ToDouble(changedValue);

            if (ImageChangeHistoryDict.TryGetValue(ImageChangeType.AutoScale, out changedValue) && changedValue is bool)
            {
                item.IsAutoScale = Convert.ToBoolean(changedValue);
            }

        }


        /// <summary>
        /// Starts the background preparation without awaiting it; a second call replaces the stored
        /// task, and the result is reached through ReadyItems.
        /// </summary>
        public void PrepareNextItems(IList<IMeasurementDetail> list, PickImages imagePick)
        {
            _readyItems = PrepareImagesInAdvance(list,imagePick);
        }

        /// <summary>
        /// Clears and nulls the collections, so it must be the last call: afterwards any member
        /// that reads them throws NullReferenceException. PreviuosModels and
        /// ValidMeaurementIDStatusDict are left as they are.
        /// </summary>
        public void Dispose()
        {
            _validMeasurementDetails.Clear();
            _validMeasurementDetails = null;

            _imageChangeHistoryDict.Clear();
            _imageChangeHistoryDict = null;

            _imageAngleDictionary.Clear();
            _imageAngleDictionary = null;

            _itemSourceMeasIDs.Clear();
            _itemSourceMeasIDs = null;

            _onCloseItemsForPreviewUpdate.Clear();
            _onCloseItemsForPreviewUpdate = null;

            DisplayItems.Clear();
            _displayItems = null;
        }
    }
}
