/*
 * Imports one measurement file per call. Files with an .AS2 extension go to the acoustic service;
 * any other file is loaded through the injected image wrapper and handed to the general
 * measurement service. Each import resets ImportResultWithAssetInfo and may refill it, so callers
 * read it afterwards for the new measurement's ids and asset details. Failures are sorted by
 * reason into the caller's lists. Moved paths are routed to one service by the new path's
 * extension in the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Catel.IoC;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Utils;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Utils.Interface;
using ZenmeRex.MeasurementImport.Interface;
using ZenmeRex.Logger;

namespace ZenmeRex.MeasurementImport
{
    public class MeasurementImport : IMeasurementImport
    {
        #region Fields

        private readonly IAcousticMeasurementService _acousticMeasurementService;
        private readonly IMeasurementService _measurementService;
        private readonly IFileUtilInstance _fileUtilInstance;
        private readonly IThreadSleeper _threadSleeper;
        private readonly IIsiImageWrapper _isiImageWrapper;
        /// <summary>
        /// Capture dates keyed by bare file name, the text after the last backslash. A match here
        /// takes precedence over the file-system creation time.
        /// </summary>
        private Dictionary<string, DateTime> _filesWithCaptureDate = new Dictionary<string, DateTime>();

        /// <summary>
        /// Set to null at the start of every import. Item3 holds the new measurement id, and the
        /// asset info is present only when a serial number was found.
        /// </summary>
        public Tuple<string, string, string, IImageAssetInfo> ImportResultWithAssetInfo { get; set; }

        #endregion Fields

        #region Constructor

        /// <summary>
        /// File access, image loading and pausing are supplied by the caller, while both
        /// measurement services are resolved from the Catel service locator.
        /// </summary>
        public MeasurementImport(IFileUtilInstance fileUtilInstance, IIsiImageWrapper isiImageWrapper,
            IThreadSleeper threadSleeper)
        {
            _fileUtilInstance = fileUtilInstance;
            _isiImageWrapper = isiImageWrapper;
            _threadSleeper = threadSleeper;
            _measurementService = ServiceLocator.Default.ResolveType<IMeasurementService>();
            _acousticMeasurementService = ServiceLocator.Default.ResolveType<IFcServicesFactory>()
                .GetFcService<IAcousticMeasurementService>();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Returns the service's import result, or CannotImportData when an exception escapes
        /// first. For example, a null filePath makes extn null, extn.Equals throws, and the outer
        /// catch returns CannotImportData.
        /// </summary>
        public ImportFileResult ImportMeasurement_Ex(string userId, string filePath, string originalName,
            Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, FcCloudMeasurement fcCloudMeasurement)
        {
            var addMeasurementResult = ImportFileResult.CannotImportData;
            ImportResultWithAssetInfo = null;
            try
            {
                Tuple<string, string, string> resultTuple = null;
                IImageAssetInfo assetInfo = null;
                string extn = Path.GetExtension(filePath);
                string fileName = Path.GetFileName(filePath);

                #region For Acoustic Measurement

                if (extn.Equals(".AS2", StringComparison.InvariantCultureIgnoreCase))
                {
                    var acousResult = _acousticMeasurementService.CreateMeasurement(filePath, userId, originalName, fcCloudMeasurement);
                    addMeasurementResult = acousResult.ImportFileResult;

                    // Asset info is built even when the acoustic import failed. It is published
                    // only when SerialNumber is non-null, and an empty serial number still counts.
                    assetInfo = new ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default.ImageAssetInfo
                    {
                        MeasurementId = acousResult.MeasurementId,
                        ModelName = acousResult.ModelName,
                        SerialNumber = acousResult.SerialNumber,
                        AssetName = acousResult.AssetName,
                        AssetType = acousResult.AssetType,
                    };

                    if (acousResult.SerialNumber != null)
                    {
                        ImportResultWithAssetInfo = new Tuple<string, string, string, IImageAssetInfo>(null, null, acousResult.MeasurementId, assetInfo);
                    }
                }
                #endregion For Acoustic Measurement

                #region For Thermal Measurement
                else
                {
                    try
                    {
                        DateTime captureDate;
                        // With no backslash, LastIndexOf returns -1 and the whole path is kept;
                        // C:\data\img1.jpg gives img1.jpg.
                        string fileNameOnly = filePath.Substring(filePath.LastIndexOf('\\') + 1);
                        string upperExtn = extn.ToUpper();
                        // The capture date is state on the measurement service that the later
                        // import call reads. It is not set here for extensions outside the five
                        // listed that have no stored date.
                        if (_filesWithCaptureDate.TryGetValue(fileNameOnly, out captureDate))
                        {
                            _measurementService.MeasurementCaptureDate = captureDate;
                        }
                        else if (upperExtn == ".JPG" || upperExtn == ".BMP" ||
                            upperExtn == ".AVI" || upperExtn == ".MP4" || upperExtn == ".PNG")
                        {
                            _measurementService.MeasurementCaptureDate = _fileUtilInstance.GetCreationTime(filePath);
                        }
                        // The hash is computed from the file before the wrapper loads it, then
                        // passed to the service's import together with the extension.
                        string fileHash = _fileUtilInstance.ComputeMD5HashForImport(filePath);
                        _threadSleeper.Sleep(200);
                        // Video files (.AVI, .MP4) are not loaded, so the model name below comes
                        // from whatever ImageInfoWrapper currently holds, or is null.
                        if (upperExtn != ".AVI" && upperExtn != ".MP4")
                        {
                            _isiImageWrapper.LoadImage(filePath);
                            if (_isiImageWrapper.IsiImage == null)
                            {
                                ZenmeRexLogger.Logger.LogDebug($"IsiImage is Null from Open Access for this file: {filePath}");
                                // Returning here skips the failure switch, so a BadImage result
                                // adds nothing to addMeasurementFailures. The finally block still
                                // unloads and disposes the wrapper.
                                return ImportFileResult.BadImage;
                            }
                            ZenmeRexLogger.Logger.LogDebug($"Measurement loaded successfully for this file : {filePath}");
                        }
                        var measurementModelName = _isiImageWrapper.ImageInfoWrapper?.Model;
                        _measurementService.ModelName = measurementModelName;
                        // resultTuple is filled only by the service; when it stays null,
                        // ImportResultWithAssetInfo stays null too.
                        addMeasurementResult = _measurementService.ImportMeasurementFromFile_Ex(userId, filePath, originalName,
                            out resultTuple, _isiImageWrapper, fcCloudMeasurement, fileHash, extn);
                        if (resultTuple != null)
                        {
                            assetInfo = _isiImageWrapper.AssetInfo;
                            // Wrapper asset info is attached only when it has a non-empty serial
                            // number. In that case it first receives the new measurement id from
                            // Item3.
                            if ((assetInfo != null) && !string.IsNullOrEmpty(assetInfo.SerialNumber))
                            {
                                assetInfo.MeasurementId = resultTuple.Item3;
                                ImportResultWithAssetInfo =
                                    new Tuple<string, string, string, IImageAssetInfo>(resultTuple.Item1, resultTuple.Item2,
                                        resultTuple.Item3, assetInfo);
                            }
                            else
                            {
                                ImportResultWithAssetInfo = new Tuple<string, string, string, IImageAssetInfo>(resultTuple.Item1,
                                    resultTuple.Item2, resultTuple.Item3, null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // After a logged exception, addMeasurementResult stays CannotImportData
                        // unless the service import had already returned. That value then reaches
                        // the switch below and is recorded as a failure.
                        ZenmeRexLogger.Logger.LogException($"Exception in Non Acoustic measurement import in ImportMeasurement_Ex", ex);
                    }
                    finally
                    {
                        // Runs on every non-acoustic path, including the BadImage return and any
                        // exception, so the wrapper is unloaded and disposed after each such
                        // import.
                        _isiImageWrapper.UnLoadImage();
                        _isiImageWrapper.Dispose();
                    }
                }
                #endregion For Thermal Measurement

                // Each reason used here must already be a key in addMeasurementFailures. A missing
                // key throws KeyNotFoundException, which the outer catch logs before returning the
                // result.
                switch (addMeasurementResult)
                {
                    case ImportFileResult.unsupportedMeasurement:
                        addMeasurementFailures[AddMeasurementFailureReason.UnsupportedMeasurementType].Add(fileName);
                        break;
                    case ImportFileResult.NoAssetWithSameSerialNumber:
                        addMeasurementFailures[AddMeasurementFailureReason.NoAssetHasSameSerialNumber].Add(fileName);
                        break;
                    case ImportFileResult.Success:
                        break;
                    default:
                        // Any other result is split by whether the file still exists. A file gone
                        // after the attempt is reported under ImportFailedFileDoesNotExist rather
                        // than ImportFailed.
                        if (!_fileUtilInstance.FileExists(filePath))
                        {
                            addMeasurementFailures[AddMeasurementFailureReason.ImportFailedFileDoesNotExist].Add(fileName);
                        }
                        else
                        {
                            addMeasurementFailures[AddMeasurementFailureReason.ImportFailed].Add(fileName);
                        }
                        break;
                }
                return addMeasurementResult;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException($"Exception in ImportMeasurement_Ex", e);
                return addMeasurementResult;
            }
        }

        /// <summary>
        /// Routing depends only on newPath's extension. The acoustic service receives no original
        /// names, while every other file passes all arguments to the general service.
        /// </summary>
        public bool UpdateMovedPath(string oldPath, string newPath, string oldOriginalFileName,
            string newOriginalFileName, bool isFcCloudEntry, bool isMarkedForDelete)
        {
            //If its an acoustic measurement, no need to check for isMarkedForDelete, since its not supported.
            bool isAcoustic = Path.GetExtension(newPath).Equals(".AS2", StringComparison.InvariantCultureIgnoreCase);
            if (isAcoustic)
            {
                return _acousticMeasurementService.UpdateMovedPath(oldPath, newPath, isFcCloudEntry);
            }
            else
            {
                return _measurementService.UpdateMovedPath(oldPath, newPath, oldOriginalFileName, newOriginalFileName,
                       isFcCloudEntry, isMarkedForDelete);
            }
        }

        #endregion Methods
    }
}
