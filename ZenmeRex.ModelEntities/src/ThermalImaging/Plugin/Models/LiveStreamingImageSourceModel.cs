/*
 * Wraps a live thermal camera stream as an image source. The camera's event handlers queue
 * incoming IR and visible frames, and a dedicated processing thread drains those queues, keeping
 * only the newest frames. It turns each IR frame into a marker-aware image, appends marker
 * temperatures to chart series and raises render events. On supported models a second thread
 * pushes a focus distance derived from FocusValue to the camera over HTTP, next to one-off HTTP
 * commands for auto range and a motor sweep. Saving builds protobuf message objects from the
 * latest IR header and the marker list, written as an .is2 zip or as serialized attachment bytes.
 */
using Catel.Data;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.MatroskaWriter;
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.IRAccess.Streaming;
using Selmetra.Thermography.IRAccess.Utilities;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ZenmeRex.Utils;
using ProtoBuf;
using SciChart.Charting.Model.DataSeries;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models
{
    /// <summary>
    /// Derives from BaseStreamingImageSourceModel, whose protected fields (_tempUnit,
    /// _calibrationRange, _palette, _videoRecorder, _focusValue and others) are read and written
    /// here directly.
    /// </summary>
    public class LiveStreamingImageSourceModel : BaseStreamingImageSourceModel
    {
        private readonly StreamingCamera_Interface _engine;// iR stream object
        /// <summary>
        /// Set only by Dispose; StartProcessing checks it once per pass, so the thread ends at most
        /// one pass after it is set.
        /// </summary>
        private bool _processingHaltRequested = false;
        /// <summary>
        /// Null except while GetMultiSharpIRDataFrames runs; while it is non-null, the IR handler
        /// routes every frame here instead of to _queuedUpFrames, so the live view gets no IR
        /// frames during a capture.
        /// </summary>
        private ConcurrentQueue<IRDataFrame_Streaming> _queuedUpMultiSharpFrames;// frames waiting for processing
        private ConcurrentQueue<IRDataFrame_Streaming> _queuedUpFrames;// frames waiting for processing
        private ConcurrentQueue<VisibleDataFrame_Streaming> _queuedUpFrames_Visible;// visible frames waiting for processing
        /// <summary>
        /// Written on the camera event thread for every streaming IR frame, including those
        /// diverted to the multi-sharp queue; SavedIrDataFrame, GetAttachmentsData and SaveIs2 read
        /// it from other threads.
        /// </summary>
        private IRDataFrame_Streaming _savedIRFrame;// saved is2 frame from live streaming
        private VisibleDataFrame_Streaming _savedVisibleFrame; //saved is2 frame from live streaming
        private Dictionary<string, object> _sourceData; // used to store source data for saving IS2 or IS3 files
        /// <summary>
        /// Replaced by _frameStorage.AddFrame for each processed IR frame; the standard and
        /// user-defined marker code and the emissivity, background and transmission setters act on
        /// whichever image is current.
        /// </summary>
        private StreamingDataSource_Image _irImg;// used to get picture and marker information from the latest frame
        /// <summary>
        /// Created lazily on the first processed IR frame and disposed in Dispose.
        /// </summary>
        private ImageEnergySource_Streaming_Realtime _frameStorage; // used to store frame information (as it is converting streaming frames to StreamingDataSource_Image images)
        /// <summary>
        /// Written by FinishCameraRequest on a callback thread and polled by SendCameraCommand; one
        /// field holds the reply of whichever request finished last.
        /// </summary>
        private string _cameraCommandStringResult = string.Empty;//processed results
        private int _processedFrames = 0; // number of frames that have been processed. Used when the processing thread is slower than the data coming in.
        private Thread _frameProcessingThread = null; // thread for processing frames from camera
        /// <summary>
        /// Set once in the constructor, before any HTTP command URL is built from it.
        /// </summary>
        private string _ip; // keep ip around for HTTP requests for focus data
        private Thread _focusPollingThread = null; // thread used to poll the camera to see what focus changes exist
        /// <summary>
        /// Read by UpdateFocus on every pass; StopPolling clears it and then waits for the thread.
        /// </summary>
        private bool _pollFocus = false;  // focus polling flag
        private string _focusDistance; //distance string
        /// <summary>
        /// Last distance sent with a FOCUS command; it starts at 0 and every computed distance is
        /// above 50, so the first UpdateFocus pass always sends.
        /// </summary>
        private double dist_last; //last distance value
        /// <summary>
        /// UpdateFocus overwrites this from the first calibration range's frame rate before its
        /// loop starts.
        /// </summary>
        private int msBetweenPoll = 100; // how many ms to wait after each update
        /// <summary>
        /// Checked by Sequencing before each capture; StartSequencing clears it and StopSequencing
        /// sets it.
        /// </summary>
        private bool _stopSequencing;

        /// <summary>
        /// Built by FillUserDefinedMarkers(Dictionary) as marker type, then position within that
        /// type, then plugin marker; read per frame by FillUserDefinedMarkers(frame). It stays null
        /// until the dictionary overload has run, and a lookup before then throws and is logged.
        /// </summary>
        private Dictionary<IR_MARKER_TYPE, Dictionary<int, Marker>> _userDefMarkersMap;// map that connects plugin user defined markers and is2 user defined markers
        /// <summary>
        /// Kept within 0..255 by GetBoundValue in the BlendingLevel setter.
        /// </summary>
        private double _blendingLevel;
        /// <summary>
        /// The LowRange setter keeps this below _highRange and at or above MinRange; HighRange
        /// keeps the mirror rule against MaxRange.
        /// </summary>
        private double _lowRange;
        private double _highRange;

        #region events
        // occurs when a is2 frame is received from live streaming
        void Listener_IRImageReceived(object sender, int frameIndex, StreamMode imageType, IRDataFrame frame)
        {
            // Frames of any other IRDataFrame type are dropped without being saved or queued.
            if (!(frame is IRDataFrame_Streaming)) return;

            // The frame is saved before routing, so SavedIrDataFrame reflects the newest frame
            // even during a multi-sharp capture.
            _savedIRFrame = frame as IRDataFrame_Streaming;

            // While a multi-sharp capture is collecting, frames go only to its queue; otherwise
            // they go to the live queue, which is null before StartListener and after Dispose,
            // hence the null-conditional.
            if (_queuedUpMultiSharpFrames != null)
            {
                _queuedUpMultiSharpFrames.Enqueue(_savedIRFrame);
            }
            else
            {
                _queuedUpFrames?.Enqueue(_savedIRFrame);
            }
        }

        // occurs when a is3 frame is received from live streaming
        void Listener_VisibleImageReceived(object sender, int frameIndex, StreamMode imageType, VisibleDataFrame frame)
        {
            // Only streaming visible frames are kept; other visible frame types are ignored.
            if (!(frame is VisibleDataFrame_Streaming)) return;

            _savedVisibleFrame = frame as VisibleDataFrame_Streaming;
            // The null-conditional drops the frame when the visible queue does not exist yet or
            // has been cleared by Dispose.
            _queuedUpFrames_Visible?.Enqueue(_savedVisibleFrame);
        }

        #endregion // events

        #region private functions

        /// <summary>
        /// Finds the engine range whose display label, in the current temperature unit, equals
        /// _calibrationRange; an unmatched label changes nothing. The range switch and the size
        /// read run on a pool task, and IsCalibrated is set back to true on the caller's
        /// synchronization context. This must therefore be called on a thread that has one, or
        /// FromCurrentSynchronizationContext throws.
        /// </summary>
        private void Calibrate()
        {
            var rangeInfo = _engine.RangeInfo.FirstOrDefault(
                x => x.GetDisplayLabel(_tempUnit) == _calibrationRange);
            if (rangeInfo != null)
            {
                // Cleared first so that bindings see the model as uncalibrated for the whole
                // switch, including the marker removal.
                IsCalibrated = false;
                // remove user defined markers after calibration
                foreach (var marker in Markers.Where(x => x.UserDefinedMarker).ToArray())
                {
                    // Removal works from the ToArray snapshot taken above, so changing Markers
                    // inside the loop does not break the enumeration; each removal also raises
                    // Markers_CollectionChanged.
                    Markers.Remove(marker);
                }
                Task.Factory.StartNew(() =>
                {
                    // Width and Height are read after the range is applied, so they reflect the
                    // subwindow under the new range.
                    _engine.CurrentRangeInfo = rangeInfo;
                    Width = _engine.Subwindow.Width;
                    Height = _engine.Subwindow.Height;
                }).ContinueWith(t => IsCalibrated = true, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// The queues are created before the handlers are attached, so the first frames have
        /// somewhere to go. It then starts streaming and launches the processing thread. A failure
        /// is logged with the device serial and not rethrown, so the constructor carries on.
        /// </summary>
        private void StartListener(StreamingCamera_Interface engine)
        {
            Thread.Sleep(50);
            ZenmeRexLogger.Logger.LogDebug("StartListener StreamingCamera_Interface enter");

            Width = engine.Subwindow.Width;
            Height = engine.Subwindow.Height;

            _queuedUpFrames = new ConcurrentQueue<IRDataFrame_Streaming>();
            _queuedUpFrames_Visible = new ConcurrentQueue<VisibleDataFrame_Streaming>();

            try
            {
                engine.IRImageReceived += Listener_IRImageReceived;
                engine.VisibleImageReceived += Listener_VisibleImageReceived;

                ZenmeRexLogger.Logger.LogDebug("StartListener before StartStreaming");
                engine.StartStreaming();
                ZenmeRexLogger.Logger.LogDebug("StartListener after StartStreaming");

                // Guarded so that a second call does not start a second processing thread.
                if (_frameProcessingThread == null)
                {
                    _frameProcessingThread = new Thread(() =>
                    {
                        StartProcessing();
                    });
                    _frameProcessingThread.Name = "Processing Thread";
                    _frameProcessingThread.Start();
                    // Blocks until the thread has really started, checking every 50 ms.
                    while (!_frameProcessingThread.IsAlive)
                    {
                        Thread.Sleep(50);
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"Error encountered when trying to communicate with engine @{engine.CurrentConnectedDevice.CameraSerial}: {ex.Message}", ex);
            }

            ZenmeRexLogger.Logger.LogDebug("StartListener StreamingCamera_Interface exit");
        }

        /// <summary>
        /// Empties both live queues and resets the processed-frame count. The handlers stay
        /// attached and the queues stay in place, so new frames keep arriving afterwards.
        /// </summary>
        private void StopListener()
        {
            if (_queuedUpFrames != null)
            {
                while (!_queuedUpFrames.IsEmpty)
                {
                    IRDataFrame_Streaming frame = null;
                    // TryDequeue can fail if another thread empties the queue between the IsEmpty
                    // check and this call; the loop then simply checks again.
                    _queuedUpFrames.TryDequeue(out frame);
                }
            }

            if (_queuedUpFrames_Visible != null)
            {
                while (!_queuedUpFrames_Visible.IsEmpty)
                {
                    VisibleDataFrame_Streaming visibleFrame = null;
                    _queuedUpFrames_Visible.TryDequeue(out visibleFrame);
                }
            }

            _processedFrames = 0;
        }

        // Runs on the processing thread until Dispose asks it to halt. When frames come in faster
        // than they are processed, only the newest queued frame is shown and the older ones are dropped.
        private void StartProcessing()
        {
            while (!_processingHaltRequested)
            {
                IRDataFrame_Streaming frame = null;
                IRDataFrame_Streaming next;
                // Draining the queue and keeping the last item is what drops older frames: with
                // frames 7, 8 and 9 queued, frame ends as 9, and 7 and 8 are never processed.
                while (_queuedUpFrames != null && _queuedUpFrames.TryDequeue(out next))
                {
                    frame = next;
                }

                VisibleDataFrame_Streaming visibleFrame = null;
                VisibleDataFrame_Streaming nextVisible;
                // Visible frames are reduced to the newest one independently of the IR queue, so a
                // pass can render either kind alone.
                while (_queuedUpFrames_Visible != null && _queuedUpFrames_Visible.TryDequeue(out nextVisible))
                {
                    visibleFrame = nextVisible;
                }

                try
                {
                    if (frame != null)
                    {
                        // The frame storage is created on the first IR frame rather than in the
                        // constructor.
                        if (_frameStorage == null)
                        {
                            _frameStorage = new ImageEnergySource_Streaming_Realtime();
                        }
                        // AddFrame must run before FillMarkerData, because the marker code reads
                        // its statistics from the _irImg returned here.
                        _irImg = _frameStorage.AddFrame(frame);
                        FillMarkerData(frame, frame.IrHeader.IrWidth, frame.IrHeader.IrHeight);
                        _processedFrames++;
                        // Raised on the processing thread, so handlers run on this thread, not on
                        // the UI thread.
                        OnRenderFrameReceived(new FrameEventArgs { PixelData = frame.PixelData, MarkerStatistics = frame.MarkerStats });
                    }

                    if (visibleFrame != null)
                    {
                        OnRenderVisibleFrameReceived(new VisibleFrameEventArgs { PixelData = visibleFrame.PixelData });
                    }
                }
                catch (Exception ex)
                {
                    // Any error during a pass is logged and the loop continues with the next pass.
                    ZenmeRexLogger.Logger.LogException("StartProcessing", ex);
                }

                // Sleeps 10 ms only when both queues were empty, so a busy stream is processed
                // without pause.
                if (frame == null && visibleFrame == null)
                {
                    Thread.Sleep(10);
                }
            }
        }

        /// <summary>
        /// Converts the header to its persistent byte form and passes it, with the raw pixel bytes,
        /// to AssembleFrameBinary, which adds the length prefix.
        /// </summary>
        private byte[] GetSerializedFrameData(IRDataFrame_Streaming irFrame)
        {
            // get ir header info
            var irHeader = irFrame.IrHeader;
            // get ir pixel data
            var pixelData = irFrame.PixelDataInBytes;

            // get header info
            byte[] headerInBytes;
            StreamingHeaderHandler.HeaderToPersistentForm(irHeader, out headerInBytes);

            // piece them together into one byte array
            return AssembleFrameBinary(headerInBytes, pixelData);
        }

        /// <summary>
        /// Layout is two length bytes (low byte first), then the header, then the pixels. For
        /// example, a 300-byte header gives the prefix 0x2C, 0x01 and pixels starting at offset
        /// 302. Only the low 16 bits of the length are stored.
        /// </summary>
        private byte[] AssembleFrameBinary(byte[] headerInBytes, byte[] pixelDataInBytes)
        {
            byte[] assembledFrameByteArray = new byte[2 + headerInBytes.Length + pixelDataInBytes.Length];

            // store header length in a byte
            int headerLength = headerInBytes.Length;
            assembledFrameByteArray[0] = (byte)(headerLength & 0xFF);
            assembledFrameByteArray[1] = (byte)(headerLength >> 8 & 0xFF);

            // copy
            Buffer.BlockCopy(headerInBytes, 0, assembledFrameByteArray, 2, headerInBytes.Length);
            Buffer.BlockCopy(pixelDataInBytes, 0, assembledFrameByteArray, 2 + headerInBytes.Length, pixelDataInBytes.Length);

            return assembledFrameByteArray;
        }

        // frame is from live stream, not from an is2 file. Acts differently
        public Dictionary<string, object> CreateOnlineSourceData(IRDataFrame_Streaming sampleFrame)
        {
            // Wraps the single frame in a one-element array for the array overload.
            return CreateOnlineSourceData(new IRDataFrame_Streaming[1]{sampleFrame});
        }

        // frame is from live stream, not from an is2 file. Acts differently
        public Dictionary<string, object> CreateOnlineSourceData(IRDataFrame_Streaming[] sampleFrame)
        {
            // create return object
            var createdDictionary = new Dictionary<string, object>();

            // Only the first frame's header is used, so the array needs at least one frame. Each
            // Get* helper returns null when it fails, and that null is stored in the dictionary as
            // it is.
            THERMAL_IMAGER_INFO_DATA_GPB cameraInformation = GetCameraInformation(sampleFrame[0].IrHeader);
            THERMAL_IMAGE_INFO_DATA_VGPB imageInformation = GetImageInformation(sampleFrame[0].IrHeader);
            CALIBRATION_DATA_VGPB calibrationData = GetCalibrationData(sampleFrame[0].IrHeader);
            Dictionary<string, Dictionary<string, string>> definitions =
                new Dictionary<string, Dictionary<string, string>>();
            // definitions is empty here, so GetImageMetadata keeps unit scale factors.
            VL_IMAGE_METADATA_VGPB imageMetaData = GetImageMetadata(sampleFrame[0].IrHeader, definitions);

            // get Markers
            Dictionary<string, object> standardMarkers = new Dictionary<string, object>();
            Dictionary<string, object> userDefMarkers = new Dictionary<string, object>();

            foreach (var marker in Markers)
            {
                // Only the four standard marker kinds go into the Standard map, keyed by
                // StandardMarkerKeyName; a second marker with the same key would throw from Add.
                if (marker is HotPointMarker ||
                    marker is ColdPointMarker ||
                    marker is CenterPointMarker ||
                    marker is CenterBoxMarker)
                {
                    standardMarkers.Add(marker.StandardMarkerKeyName, marker.Instance);
                }
            }

            // Besides filling the UserDefined map, this rebuilds _userDefMarkersMap, which the
            // per-frame statistics code depends on.
            FillUserDefinedMarkers(userDefMarkers);

            // add in camera information, calibration data, markers

            createdDictionary.Add("CameraInfo.gpbenc", cameraInformation);
            createdDictionary.Add("CalibrationData.gpbenc", calibrationData);
            // Resulting shape: CameraInfo.gpbenc, CalibrationData.gpbenc, Images holding Main with
            // IRImageInfo.gpbenc and VLImageInfo.gpbenc, and Markers holding Standard and
            // UserDefined. SaveIs2 adds further entries under Images, then Main.
            var images = new Dictionary<string, object>
            {
                {"IRImageInfo.gpbenc", imageInformation},
                {"VLImageInfo.gpbenc", imageMetaData}
            };

            createdDictionary.Add("Images", new Dictionary<string, object>()
            {
                {"Main", images}
            });

            createdDictionary.Add("Markers", new Dictionary<string, object>()
            {
                {"Standard", standardMarkers},
                {"UserDefined", userDefMarkers}
            });

            return createdDictionary;
        }

        /// <summary>
        /// Stamps the calibration date with today's date and run 1, and adds the header's
        /// calibration range as the only range entry; any exception is logged and null is returned.
        /// </summary>
        private CALIBRATION_DATA_VGPB GetCalibrationData(StreamingHeaderHandler.StreamingHeader irHeader)
        {
            try
            {
                CALIBRATION_DATA_VGPB calibrationData = new CALIBRATION_DATA_VGPB
                {
                    cameraCalibrationDate = new CALIBRATION_DATE()
                };

                calibrationData.cameraCalibrationDate.calibrationYear4Digits = DateTime.Now.Year;
                calibrationData.cameraCalibrationDate.calibrationMonth = DateTime.Now.Month;
                calibrationData.cameraCalibrationDate.calibrationDay = DateTime.Now.Day;
                calibrationData.cameraCalibrationDate.calibrationRun = 1;
                calibrationData.calRangesInfo.Add(irHeader.CalibrationRangeInfo);

                return calibrationData;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetCalibrationData", e);
            }

            return null;
        }

        /// <summary>
        /// Fills the camera description from the header and sets the remaining fields to fixed
        /// values; errors are logged and give null.
        /// </summary>
        private THERMAL_IMAGER_INFO_DATA_GPB GetCameraInformation(StreamingHeaderHandler.StreamingHeader irHeader)
        {
            try
            {
                THERMAL_IMAGER_INFO_DATA_GPB cameraInformation = null;

                var irEngineStr = irHeader.LensSerialNumber;

                cameraInformation = new THERMAL_IMAGER_INFO_DATA_GPB
                {
                    companyName32Chars = "Contoso",
                    irEngineSerialNumber32Chars = irEngineStr,
                    cameraFamily = irHeader.CameraFamily,
                    cameraModelNumber = (int)irHeader.ModelNumber,
                    cameraCapabilityFlags = 0
                };
                var modelName = irHeader.CameraName;
                // The camera serial field is the model name, a comma and a space, then the lens
                // serial.
                cameraInformation.cameraSerialNumber32Chars = modelName + ", " + irEngineStr;

                cameraInformation.modelName32Chars = modelName;
                // 960x720 is the fallback presentation size, replaced by the engine subwindow
                // whenever a calibration range is set.
                cameraInformation.endUserPresentationWidth = 960;
                cameraInformation.endUserPresentationHeight = 720;
                if (_engine.CurrentRangeInfo != null)
                {
                    cameraInformation.endUserPresentationWidth = _engine.Subwindow.Width;
                    cameraInformation.endUserPresentationHeight = _engine.Subwindow.Height;
                }

                cameraInformation.thermalImagerEndianness = ENCODING_ENDIANNESS.DATA_IS_LITTLE_ENDIAN;

                cameraInformation.thermalImagerThumbnailWidth = 64;
                cameraInformation.thermalImagerThumbnailHeight = 64;
                cameraInformation.thermalImagerThumbnailFormat = THUMBNAIL_DATA_FORMAT.UNDEFINED_FORMAT;
                cameraInformation.irSensorHeight = irHeader.IrHeight;
                cameraInformation.irSensorWidth = irHeader.IrWidth;
                cameraInformation.minimumCenterBoxWidth = 10;
                cameraInformation.minimumCenterBoxHeight = 10;
                // Three quarters of the sensor, with the integer division done first: a 320x240
                // sensor gives 240x180, and a width of 322 also gives 80 * 3 = 240.
                cameraInformation.maximumCenterBoxWidth = (cameraInformation.irSensorWidth / 4) * 3;
                cameraInformation.maximumCenterBoxHeight = (cameraInformation.irSensorHeight / 4) * 3;
                cameraInformation.centerPointPixelIndex = -1;
                cameraInformation.numCenterPointPixels = -1;

                cameraInformation.cameraCalibrationDate = new CALIBRATION_DATE();
                cameraInformation.cameraCalibrationDate.calibrationYear4Digits = -1;
                cameraInformation.cameraCalibrationDate.calibrationMonth = -1;
                cameraInformation.cameraCalibrationDate.calibrationDay = -1;
                cameraInformation.cameraCalibrationDate.calibrationRun = -1;

                cameraInformation.softwareVersion = new VERSION_DATA_VGPB();
                cameraInformation.softwareVersion.versionMajor = 1;
                cameraInformation.softwareVersion.versionMid = 0;
                cameraInformation.softwareVersion.versionMin = 0;

                // The visible sensor size is fixed at 640x480 here, regardless of the visible
                // dimensions in the header.
                cameraInformation.vlSensorHeight = 480;
                cameraInformation.vlSensorWidth = 640;

                return cameraInformation;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetCameraInformation", e);
            }

            return null;
        }

        /// <summary>
        /// Builds the IR image description from the header: size, 16-bit data format, radiometric
        /// parameters, palette and distance. With onSaveRecording set, the palette from the header
        /// is replaced by the model's current palette scheme. Errors are logged and give null.
        /// </summary>
        private THERMAL_IMAGE_INFO_DATA_VGPB GetImageInformation(StreamingHeaderHandler.StreamingHeader irHeader,
            bool onSaveRecording = false)
        {
            try
            {
                THERMAL_IMAGE_INFO_DATA_VGPB imageInformation = new THERMAL_IMAGE_INFO_DATA_VGPB();

                imageInformation.frameIndex = 0;
                imageInformation.calRangeIndex = 0;
                imageInformation.imageDateTime = irHeader.Timestamp;

                imageInformation.irDataWidth = irHeader.IrWidth;
                imageInformation.irDataHeight = irHeader.IrHeight;
                imageInformation.numHeaderRows = 0;
                imageInformation.numFooterRows = 0;
                imageInformation.irDataFormat = IR_DATA_FORMAT.IR_DATA_UINT16;
                imageInformation.irScaleFactor = 100;
                imageInformation.capturedEmissivity = irHeader.Emissivity;
                // Header temperatures are shifted by -273.15 into the Celsius fields; an ambient
                // value of 293.15 gives 20 °C.
                imageInformation.capturedBackgroundTempC = irHeader.AmbTemp + (-273.15f);
                imageInformation.capturedTransmissionFactor = irHeader.TauP;

                imageInformation.basicPresentationFlags = new THERMAL_IMAGE_BASIC_PRESENTATION_FLAGS_VGPB();
                imageInformation.basicPresentationFlags.presentationTempUnits = TEMP_UNIT.DEGC;
                imageInformation.basicPresentationFlags.showRadiometricAnnotations = true;
                imageInformation.basicPresentationFlags.irAlphaLevel = 255;
                imageInformation.basicPresentationFlags.pipMode = 0;

                imageInformation.irPaletteSetup = new IR_PALETTE_DATA_VGPB();
                imageInformation.irPaletteSetup.paletteSize = 256;
                imageInformation.irPaletteSetup.paletteScaleMode = PaletteScaleMode.MANUAL_SCALE;
                imageInformation.irPaletteSetup.paletteSaturationColorsChoice = PaletteSaturationColorChoice.NO_ROLLOVER;
                imageInformation.irPaletteSetup.ultraContrastMode = PaletteModeType.UI_STD_CONTRAST;

                //min and max temp of the range
                double min = irHeader.Level - (irHeader.Span/2.0f);
                double max = irHeader.Level + (irHeader.Span/2.0f);

                // The palette range is Level ± Span/2: Level 300 and Span 20 give 290 to 310,
                // stored as 16.85 and 36.85 after the shift.
                if (!CommonUtils.NearlyEqual(min, Double.NaN))
                {
                    imageInformation.irPaletteSetup.paletteRangeMinTempC = (float)min + (-273.15f);
                }
                else
                {
                    imageInformation.irPaletteSetup.paletteRangeMinTempC = 0f;
                }
                if (!CommonUtils.NearlyEqual(min, Double.NaN))
                {
                    imageInformation.irPaletteSetup.paletteRangeMaxTempC = (float)max + (-273.15f);
                }
                else
                {
                    imageInformation.irPaletteSetup.paletteRangeMaxTempC = 0f;
                }

                PaletteSchemes palleteScheme = PaletteSchemes.COLORED_IRON;
                // Maps the header's palette index 0..11 to a scheme. Index 4 reuses BLACK_FIRE
                // with rollover saturation colours, and any other index falls back to
                // COLORED_IRON.
                switch (irHeader.Palette)
                {
                    case 0:
                        palleteScheme = PaletteSchemes.COLORED_IRON;
                        break;
                    case 1:
                        palleteScheme = PaletteSchemes.BLACK_FIRE;
                        break;
                    case 2:
                        palleteScheme = PaletteSchemes.BLACK_GREEN;
                        break;
                    case 3:
                        palleteScheme = PaletteSchemes.BLACK_HOT;
                        break;
                    case 4:
                        palleteScheme = PaletteSchemes.BLACK_FIRE;
                        imageInformation.irPaletteSetup.paletteSaturationColorsChoice =
                            PaletteSaturationColorChoice.ROLLOVER;
                        break;
                    case 5:
                        palleteScheme = PaletteSchemes.WHITE_GREEN;
                        break;
                    case 6:
                        palleteScheme = PaletteSchemes.WHITE_HOT;
                        break;
                    case 7:
                        palleteScheme = PaletteSchemes.ULTRA_CONTRAST;
                        break;
                    case 8:
                        palleteScheme = PaletteSchemes.RAINBOW;
                        break;
                    case 9:
                        palleteScheme = PaletteSchemes.RAINBOW_HC;
                        break;
                    case 10:
                        palleteScheme = PaletteSchemes.USER_DEFINED_PALETTE_1;
                        break;
                    case 11:
                        palleteScheme = PaletteSchemes.USER_DEFINED_PALETTE_2;
                        break;
                    default:
                        palleteScheme = PaletteSchemes.COLORED_IRON;
                        break;
                }

                imageInformation.irPaletteSetup.paletteScheme = palleteScheme;

                // If this is being called to set data before recording or capture,
                // then set the paletteScheme to the existing scheme, so odd palettes will not be recorded
                // or saved.
                if (onSaveRecording)
                {
                    imageInformation.irPaletteSetup.paletteScheme = Palette.PaletteScheme;
                }

                imageInformation.irPaletteSetup.tempAlarmMode = TEMP_ALARM_MODE.INSIDE_ALARM_DISABLED;
                imageInformation.irPaletteSetup.tempAlarmRangeMinTempC = 0f;
                imageInformation.irPaletteSetup.tempAlarmRangeMaxTempC = 0f;

                // The header's object distance is multiplied by 1000 for the millimetre field, so
                // 1.5 becomes 1500.
                if (!CommonUtils.NearlyEqual(irHeader.ObjDistance, Double.NaN))
                {
                    imageInformation.distanceReading = new DISTANCE_READING();
                    imageInformation.distanceReading.distanceInMillimeters =
                            (irHeader.ObjDistance * 1000);
                }

                // the streaming header doesn't set any humidity or air temperature adjustments, so initialize them to non-modified values
                // they may need to be filled in when saving a file or capture
                if (imageInformation.humidityAdjustment == null && imageInformation.humidityAdjustment == null)
                {
                    imageInformation.humidityAdjustment = new HUMIDITY_ADJUSTMENT();
                    imageInformation.humidityAdjustment.humidityAdjustment = 0.0;

                }

                // Path temperature gets the same -273.15 shift as the other header temperatures.
                imageInformation.airTemperatureAdjustment = new AIR_TEMPERATURE_ADJUSTMENT();
                imageInformation.airTemperatureAdjustment.airTemperatureAdjustment = irHeader.PathTemp + (-273.15f);

                return imageInformation;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetImageInformation", e);
            }

            return null;
        }

        /// <summary>
        /// Describes the visible image: data size from the header, the IR field of view, JPEG
        /// formats, picture-in-picture fields at -1, and a full-screen window at the origin sized
        /// to the visible image times the BMP scale factors.
        /// </summary>
        private VL_IMAGE_METADATA_VGPB GetImageMetadata(StreamingHeaderHandler.StreamingHeader irHeader, Dictionary<string, Dictionary<string, string>> definitions)
        {
            try
            {
                double fusionScaleFactorX = 1.0f;
                double fusionScaleFactorY = 1.0f;
                double bmpScaleFactorX = 1.0f;
                double bmpScaleFactorY = 1.0f;

                double fusionOffsetX = 0.0f;
                double fusionOffsetY = 0.0f;
                double bmpOffsetX = 0.0f;
                double bmpOffsetY = 0.0f;

                // Scale factors stay 1 and offsets stay 0 unless definitions holds an enabled and
                // active [Merge] section.
                if (IsFusionMergeSupported(definitions))
                {
                    GetScalingParams(definitions,
                        out fusionScaleFactorX,
                        out fusionScaleFactorY,
                        out bmpScaleFactorX,
                        out bmpScaleFactorY,
                        out fusionOffsetX,
                        out fusionOffsetY,
                        out bmpOffsetX,
                        out bmpOffsetY);
                }


                VL_IMAGE_METADATA_VGPB resultImageMetaData = new VL_IMAGE_METADATA_VGPB();

                // The cast truncates: a visible width of 640 with factor 0.75 gives 480, and 641
                // gives 480 as well.
                int scaledWidth = (int) (irHeader.VisWidth * bmpScaleFactorX);
                int scaledHeight = (int)(irHeader.VisHeight * bmpScaleFactorY);

                resultImageMetaData.vlDataWidth = irHeader.VisWidth;
                resultImageMetaData.vlDataHeight = irHeader.VisHeight;
                resultImageMetaData.fovImageWidth = irHeader.IrWidth;
                resultImageMetaData.fovImageHeight = irHeader.IrHeight;
                resultImageMetaData.fovDataRequired = 1;
                resultImageMetaData.fovDataFormat = VL_DATA_FORMAT.JPEG;
                resultImageMetaData.vlDataFormat = VL_DATA_FORMAT.JPEG;
                resultImageMetaData.vlOrientation = DATA_ORIENT.ORIENTATION_NORMAL;
                resultImageMetaData.pipModeAreaWidth = -1;
                resultImageMetaData.pipModeAreaHeight = -1;
                resultImageMetaData.pipModeFOVWindowX = -1;
                resultImageMetaData.pipModeFOVWindowY = -1;
                resultImageMetaData.pipModeFOVWindowWidth = -1;
                resultImageMetaData.pipModeFOVWindowHeight = -1;
                resultImageMetaData.fsModeFOVWindowX = 0;
                resultImageMetaData.fsModeFOVWindowY = 0;
                resultImageMetaData.fsModeFOVWindowWidth = scaledWidth;
                resultImageMetaData.fsModeFOVWindowHeight = scaledHeight;


                return resultImageMetaData;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetImageMetadata", e);
            }
            return null;
        }

        /// <summary>
        /// True only when the [Merge] section exists and both Enable and Activ parse as true with
        /// bool.TryParse, which ignores case. A missing key leaves its string null, and TryParse
        /// treats that as false.
        /// </summary>
        private bool IsFusionMergeSupported(Dictionary<string, Dictionary<string, string>> definitions)
        {
            bool retVal = false;

            Dictionary<string, string> section;

            if (definitions.TryGetValue("[Merge]", out section))
            {
                if (section != null)
                {
                    string enabled = string.Empty;
                    string activ = string.Empty;
                    section.TryGetValue("Enable", out enabled);
                    section.TryGetValue("Activ", out activ);

                    bool enableRes = false;
                    bool activRes = false;

                    bool.TryParse(enabled, out enableRes);
                    bool.TryParse(activ, out activRes);

                    if (enableRes && activRes)
                    {
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Defaults every output to scale 1 and offset 0, then overrides each one whose key is
        /// present in [Merge]. Double.Parse uses the current culture and throws on malformed text;
        /// that exception reaches GetImageMetadata, which logs it and returns null. The return
        /// value is true on every path that returns.
        /// </summary>
        private bool GetScalingParams(Dictionary<string, Dictionary<string, string>> definitions,
            out double irScaleX, out double irScaleY,
            out double BMPScaleX, out double BMPScaleY,
            out double irOffsetX, out double irOffsetY,
            out double BMPOffsetX, out double BMPOffsetY)
        {
            bool retVal = true;
            Dictionary<string, string> section;

            irScaleX = 1.0f;
            irScaleY = 1.0f;
            BMPScaleX = 1.0f;
            BMPScaleY = 1.0f;

            irOffsetX = 0.0f;
            irOffsetY = 0.0f;
            BMPOffsetX = 0.0f;
            BMPOffsetY = 0.0f;

            if (definitions.TryGetValue("[Merge]", out section))
            {
                if (section != null)
                {
                    string val = string.Empty;
                    if (section.TryGetValue("IR_Scale_X", out val))
                    {
                        irScaleX = Double.Parse(val);
                    }

                    if (section.TryGetValue("IR_Scale_Y", out val))
                    {
                        irScaleY = Double.Parse(val);
                    }

                    if (section.TryGetValue("BMP_Scale_X", out val))
                    {
                        BMPScaleX = Double.Parse(val);
                    }

                    if (section.TryGetValue("BMP_Scale_Y", out val))
                    {
                        BMPScaleY = Double.Parse(val);
                    }

                    if (section.TryGetValue("IR_Offset_X", out val))
                    {
                        irOffsetX = Double.Parse(val);
                    }

                    if (section.TryGetValue("IR_Offset_Y", out val))
                    {
                        irOffsetY = Double.Parse(val);
                    }

                    if (section.TryGetValue("BMP_Offset_X", out val))
                    {
                        BMPOffsetX = Double.Parse(val);
                    }

                    if (section.TryGetValue("BMP_Offset_Y", out val))
                    {
                        BMPOffsetY = Double.Parse(val);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Serializes the latest IR frame's camera, image, calibration, visible metadata and
        /// markers into one protobuf message, and returns null before any IR frame has arrived. The
        /// image info is built with onSaveRecording true, so the current palette scheme is the one
        /// stored.
        /// </summary>
        protected override byte[] GetAttachmentsData()
        {
            byte[] attachmentData = null;

            if (_savedIRFrame != null)
            {
                ATTACHMENT_DATA_VGPB attachmentDataObject = new ATTACHMENT_DATA_VGPB();
                attachmentDataObject.cameraInfo = GetCameraInformation(_savedIRFrame.IrHeader);
                attachmentDataObject.imageInfo = GetImageInformation(_savedIRFrame.IrHeader, true);
                attachmentDataObject.calibrationData = GetCalibrationData(_savedIRFrame.IrHeader);
                Dictionary<string, Dictionary<string, string>> definitions =
                    new Dictionary<string, Dictionary<string, string>>();
                attachmentDataObject.vlImageMetadata = GetImageMetadata(_savedIRFrame.IrHeader, definitions);
                attachmentDataObject.markers = GetMarkers();

                using (var attachmentByteStream = new MemoryStream())
                {
                    // NonGeneric.Serialize takes the contract from the object's runtime type.
                    Serializer.NonGeneric.Serialize(attachmentByteStream, attachmentDataObject);
                    attachmentData = attachmentByteStream.ToArray();
                }
            }

            return attachmentData;
        }

        /// <summary>
        /// Sends MOTOR SWEEP with four float parameters, each written after an encoded space as the
        /// lowercase hex of its IEEE bit pattern: 10 becomes 41200000 and 150 becomes 43160000.
        /// Returns the camera's reply text, or an empty string if none arrived in time.
        /// </summary>
        private string SweepMotor(float fmAcceleration, float maxVelocity, float nearFocus, float farFocus)
        {
            string retVal = string.Empty;

            StringBuilder cmd = new StringBuilder();
            cmd.Append("/engine/:MOTOR%20SWEEP");
            cmd.Append("%20" + ConvertFloatParameterToHex(fmAcceleration).ToString("x"));
            cmd.Append("%20" + ConvertFloatParameterToHex(maxVelocity).ToString("x"));
            cmd.Append("%20" + ConvertFloatParameterToHex(nearFocus).ToString("x"));
            cmd.Append("%20" + ConvertFloatParameterToHex(farFocus).ToString("x"));
            var cmdString = cmd.ToString();
            retVal = SendCameraCommand(cmdString);

            return retVal;
        }

        /// <summary>
        /// Reinterprets the float's four bytes as a uint, so 20000 becomes 0x469C4000;
        /// ToString("x") at the call site then prints no leading zeros.
        /// </summary>
        private uint ConvertFloatParameterToHex(float f)
        {
            return BitConverter.ToUInt32(BitConverter.GetBytes(f), 0);
        }

        /// <summary>
        /// Starts an asynchronous GET built from the IP and the command path. It polls every 5 ms
        /// for up to 500 rounds (about 2.5 s) until the request completes or a reply appears, then
        /// returns the reply field as it stands, empty if none came. The field is cleared before
        /// the request starts so an earlier reply is not returned.
        /// </summary>
        private string SendCameraCommand(string cmdString)
        {
            string retVal = string.Empty;
            try
            {
                var fmSweepStart = (HttpWebRequest) WebRequest.Create("http://" + _ip + cmdString);
                fmSweepStart.Method = "GET";
                fmSweepStart.Timeout = 2000;
                _cameraCommandStringResult = string.Empty;

                var waitForSweepEnd = fmSweepStart.BeginGetResponse(FinishCameraRequest, fmSweepStart);

                for (int i = 500; i > 0; i--)
                {
                    if (waitForSweepEnd.IsCompleted || !string.IsNullOrEmpty(_cameraCommandStringResult))
                    {
                        break;
                    }
                    Thread.Sleep(5);
                }

                retVal = _cameraCommandStringResult;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("SendCameraCommand", e);
            }

            return retVal;
        }

        /// <summary>
        /// Callback for SendCameraCommand: reads the whole response body, trims it and stores it in
        /// the shared reply field.
        /// </summary>
        private void FinishCameraRequest(IAsyncResult result)
        {
            var httpWebRequest = (HttpWebRequest) result.AsyncState;
            if (httpWebRequest != null)
            {
                // EndGetResponse runs on a thread-pool callback. Any exception thrown here, such
                // as a timeout or an HTTP error, is caught and logged in this method.
                try
                {
                    using (var response = httpWebRequest.EndGetResponse(result))
                    using (var streamReader = new StreamReader(response.GetResponseStream()))
                    {
                        _cameraCommandStringResult = streamReader.ReadToEnd().Trim();
                        response.Close();
                        streamReader.Close();
                    }
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("FinishCameraRequest", e);
                }
            }
        }

        /// <summary>
        /// Sends SET AUTORANGE 0 to the camera without waiting. true means only that the request
        /// was started; FinishWebRequest later discards the response.
        /// </summary>
        private bool TurnOffAutoRange()
        {
            ZenmeRexLogger.Logger.LogDebug("TurnOffAutoRange enter");

            try
            {
                var httpWebRequest = (HttpWebRequest) WebRequest.Create("http://" + _ip + "/engine/:SET%20AUTORANGE%200");
                httpWebRequest.Method = "GET";
                httpWebRequest.KeepAlive = true;
                httpWebRequest.Timeout = 2000;
                IAsyncResult request = httpWebRequest.BeginGetResponse(FinishWebRequest, httpWebRequest);
                return true;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("TurnOffAutoRange", e);
            }

            ZenmeRexLogger.Logger.LogDebug("TurnOffAutoRange exit");
            return false;
        }

        /// <summary>
        /// Reads the focus position from the engine and sets both the distance text and the 0..300
        /// focus value. Every other path (unsupported model, non-positive reading or error) falls
        /// back to an empty distance and a value of 150, written to the fields directly, so no
        /// change notification is raised. Returns true on every path.
        /// </summary>
        private bool GetFocus()
        {
            ZenmeRexLogger.Logger.LogDebug("GetFocus enter");
            if (IsProvOrCreed)
            {
                try
                {
                    var engine = _engine as StreamingCamera_impl;
                    if (engine != null)
                    {
                        int focusValue = engine.GetFocus();
                        if (focusValue > 0)
                        {
                            // The reading is divided by 1000 and shown in metres with up to two
                            // decimals, or as ∞ above 6.99; a value of 2500 gives "2.5 m".
                            double focusReading = (double) focusValue/1000.0f;
                            if (focusReading > 6.99)
                            {
                                FocusDistance = "∞";
                            }
                            else
                            {
                                FocusDistance = focusReading.ToString("#.##") + " m";
                            }

                            // Inverse of the mapping in UpdateFocus (0.00990099 is 1/101 and
                            // 70.4225 is 1/0.0142): a reading of 1000 gives floor(70.4225 · ln
                            // 9.406) = 157. The result is then clamped to 0..300.
                            var result = (int) Math.Floor(70.4225*Math.Log(0.00990099*(focusValue - 50)));
                            if (result > 300)
                            {
                                result = 300;
                            }
                            if (result < 0)
                            {
                                result = 0;
                            }
                            FocusValue = result;
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("GetFocus", ex);
                }
            }
            _focusDistance = "";
            _focusValue = 150;
            ZenmeRexLogger.Logger.LogDebug("GetFocus exit");
            return true;
        }

        /// <summary>
        /// Pushes rather than reads: each pass turns FocusValue into a distance and sends it with a
        /// FOCUS command when it differs from the last one sent, then sleeps msBetweenPoll.
        /// </summary>
        private void UpdateFocus()
        {
            // A first calibration range reporting 9 frames per second slows the loop to one pass
            // per second; any other rate gives 100 ms.
            if (_engine.RangeInfo[0].FramesPerSecond == 9)
            {
                msBetweenPoll = 1000;
            }
            else
            {
                msBetweenPoll = 100;
            }
            while (_pollFocus)
            {
                // Distance is 101 · e^(0.0142 · FocusValue) + 50, rounded, and ln(1.0) adds 0.
                // FocusValue 150 gives 101 · e^2.13 + 50 ≈ 900, and FocusValue 0 gives 151.
                var new_dist = Math.Round(101.0 * Math.Exp(Math.Log(1.0) + (0.0142) * _focusValue) + 50.0);
                if (!CommonUtils.NearlyEqual(new_dist, dist_last))
                {
                    // EncodeFloat turns 900 into 0x44610000.
                    var encodedString = EncodeFloat(Convert.ToSingle(new_dist));
                    // dist_last moves only when the request could be started, so a failed start is
                    // retried on the next pass.
                    if (ForceFocusUpdate(encodedString))
                    {
                        FocusDistance = ParseDist(new_dist);
                        dist_last = new_dist;
                    }
                }
                Thread.Sleep(msBetweenPoll);
            }
        }

        /// <summary>
        /// Treats the distance as millimetres. 900 gives ".9 m", because the #.## format prints no
        /// leading zero, and anything above 6990 gives ∞.
        /// </summary>
        private string ParseDist(double dist)
        {
            var distanceInMetres = dist / 1000.0;
            if (distanceInMetres > 6.99)
            {
                return ("∞");
            }
            else
            {
                return (distanceInMetres.ToString("#.##") + " m");
            }
        }

        /// <summary>
        /// Writes the float's bytes in the reverse of BitConverter's order as uppercase hex with a
        /// 0x prefix. On a little-endian host that is the big-endian bit pattern, so 900 becomes
        /// 0x44610000.
        /// </summary>
        private string EncodeFloat(float f)
        {
            byte[] bytes = BitConverter.GetBytes(f);
            Array.Reverse(bytes, 0, bytes.Length);
            return "0x" + BitConverter.ToString(bytes, 0).Replace("-", "");
        }

        /// <summary>
        /// Shared callback for commands sent without waiting: it only ends the request and disposes
        /// the response, logging any error.
        /// </summary>
        private void FinishWebRequest(IAsyncResult result)
        {
            var httpWebRequest = result.AsyncState as HttpWebRequest;
            if (httpWebRequest == null) return;
            try
            {
                using (var response = httpWebRequest.EndGetResponse(result))
                {
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("FinishWebRequest", e);
            }
        }

        /// <summary>
        /// Starts the FOCUS request with the encoded distance and returns at once; true means the
        /// request was started, not that the camera accepted it.
        /// </summary>
        private bool ForceFocusUpdate(string distance)
        {
            try
            {
                var httpWebRequest =
                    (HttpWebRequest) WebRequest.Create("http://" + _ip + "/engine/:FOCUS%20" + distance);
                httpWebRequest.Method = "GET";
                httpWebRequest.KeepAlive = true;
                httpWebRequest.Timeout = 2000;
                IAsyncResult request = httpWebRequest.BeginGetResponse(FinishWebRequest, httpWebRequest);
                return true;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("ForceFocusUpdate", e);
            }

            return false;
        }

        /// <summary>
        /// Starts the focus thread only once; _pollFocus is set before Start so the loop's first
        /// check sees it.
        /// </summary>
        private void StartPolling()
        {
            ZenmeRexLogger.Logger.LogDebug("StartPolling enter");
            if (_focusPollingThread == null)
            {
                _pollFocus = true;
                _focusPollingThread = new Thread(UpdateFocus) {Name = "Polling Focus Thread"};
                _focusPollingThread.Start();
            }

            ZenmeRexLogger.Logger.LogDebug("StartPolling exit");
        }

        /// <summary>
        /// Clears the flag and gives the thread up to 2 s to leave its current sleep, which can
        /// last 1 s at 9 fps, aborting it otherwise. The field is then cleared so StartPolling can
        /// create a new thread.
        /// </summary>
        private void StopPolling()
        {
            if (_focusPollingThread != null)
            {
                _pollFocus = false;
                if (!_focusPollingThread.Join(2000))
                {
                    _focusPollingThread.Abort();
                }
                _focusPollingThread = null;
            }
        }

        /// <summary>
        /// Each pass starts a save on a pool task without waiting for it, then waits IntervalLength
        /// ms. The loop ends when StopSequencing is called or SequenceTime ms have passed. With
        /// SequenceTime 10000 and IntervalLength 2000, passes start at about 0, 2, 4, 6 and 8 s,
        /// giving five saves, which may overlap if one save takes longer than the interval.
        /// </summary>
        private async void Sequencing(AutoCaptureSettings sequenceSettings)
        {
            IsSequencing = true;
            var finalTime = DateTime.Now.AddMilliseconds(sequenceSettings.SequenceTime);
            int counter = 1;
            while (!_stopSequencing && DateTime.Compare(DateTime.Now, finalTime) < 0)
            {
                Task.Factory.StartNew(() =>
                {
                    // The path is SaveLocation, a backslash, FilePrefix, an underscore and a
                    // number from a counter shared by the save tasks; SaveIs2 adds the .is2
                    // extension.
                    SaveIs2(sequenceSettings.SaveLocation + "\\" + sequenceSettings.FilePrefix + "_" + counter++);
                });
                await Task.Delay(sequenceSettings.IntervalLength);
            }

            // Raised whether the run timed out or was stopped.
            OnStopSequencing();
            IsSequencing = false;
        }

        /// <summary>
        /// Writes an .is2 zip built from the latest IR and visible frames as returned by
        /// SavedIrDataFrame and SavedVisibleDataFrame. The zip holds the CreateOnlineSourceData
        /// dictionary with the current palette and save time, a centre-cropped visible image, the
        /// raw IR bytes and the streaming header. It expects at least one IR frame to have been
        /// received. log and showProgressBar are passed straight to ZipFileLoader.
        /// </summary>
        private void SaveIs2(string fileName, IDebuggingLogger log=null, bool showProgressBar=false)
        {
            var irDataFrame = SavedIrDataFrame;
            var visibleFrame = SavedVisibleDataFrame;
            // irFrame holds the visible frame cast to its streaming type, and stremingFrame holds
            // the IR frame.
            var irFrame = visibleFrame as VisibleDataFrame_Streaming;
            var stremingFrame = irDataFrame as IRDataFrame_Streaming;

            Bitmap resultBitmapCopy = null;
            if (irFrame?.GetBitmap() != null)
            {
                resultBitmapCopy = irFrame.GetBitmap();
            }

            var dictionary = CreateOnlineSourceData(stremingFrame);
            if (dictionary.ContainsKey("Images"))
            {
                var images = dictionary["Images"] as Dictionary<string, object>;
                if (images.ContainsKey("Main"))
                {
                    var irImages = images["Main"] as Dictionary<string, object>;
                    if (irImages.ContainsKey("IRImageInfo.gpbenc"))
                    {
                        var imageInfo = irImages["IRImageInfo.gpbenc"] as THERMAL_IMAGE_INFO_DATA_VGPB;
                        if (imageInfo != null)
                        {
                            if (imageInfo.imageDateTime == null)
                            {
                                imageInfo.imageDateTime = new THERMAL_IMAGE_DATE_TIME();
                            }

                            // The palette stored is the model's current scheme, not the index
                            // carried in the frame header.
                            imageInfo.irPaletteSetup.paletteScheme = Palette.PaletteScheme;

                            // for files recorded offline, we want to store the final image capture time
                            var now = DateTime.Now;
                            // The time of day is stored as milliseconds since midnight, so
                            // 13:30:00.250 gives 48,600,250.
                            imageInfo.imageDateTime.year4Digits = now.Year;
                            imageInfo.imageDateTime.month = now.Month;
                            imageInfo.imageDateTime.day = now.Day;
                            imageInfo.imageDateTime.millisecondsSinceStartOfTheDay = (int)now.TimeOfDay.TotalMilliseconds;
                        }
                    }


                    if (visibleFrame != null)
                    {
                        // The visible image is added only when a bitmap exists and the stream mode
                        // is not IR_ONLY.
                        if (irFrame?.GetBitmap() != null && resultBitmapCopy != null && CurrentStreamMode != StreamMode.IR_ONLY)
                        {
                            Size size = new Size(resultBitmapCopy.Width, resultBitmapCopy.Height);
                            var imageInfo = irImages["VLImageInfo.gpbenc"] as VL_IMAGE_METADATA_VGPB;
                            if (imageInfo != null)
                            {
                                // The size encoded into the entry name comes from the metadata's
                                // visible data size, not from the cropped bitmap.
                                size = new Size(imageInfo.vlDataWidth, imageInfo.vlDataHeight);
                                // Crops the centre of the visible bitmap to the IR size: a 640x480
                                // bitmap with a 320x240 IR frame gives a 320x240 rectangle at
                                // (160, 120).
                                var rect = new Rectangle(
                                    new Point((resultBitmapCopy.Width - stremingFrame.IrHeader.IrWidth)/2,
                                        (resultBitmapCopy.Height - stremingFrame.IrHeader.IrHeight)/2),
                                    new Size(stremingFrame.IrHeader.IrWidth, stremingFrame.IrHeader.IrHeight));
                                resultBitmapCopy = resultBitmapCopy.Clone(rect, resultBitmapCopy.PixelFormat);

                                imageInfo.pipModeAreaHeight = imageInfo.pipModeAreaWidth = -1;
                                imageInfo.pipModeFOVWindowHeight = imageInfo.pipModeFOVWindowWidth = -1;
                                // The full-screen window is reset to the IR size at the origin to
                                // match the cropped image.
                                imageInfo.fsModeFOVWindowWidth = stremingFrame.IrHeader.IrWidth;
                                imageInfo.fsModeFOVWindowHeight = stremingFrame.IrHeader.IrHeight;
                                imageInfo.fsModeFOVWindowX = imageInfo.fsModeFOVWindowY = 0;
                            }
                            var vlString = StringUtilities.EncodingSizeIntoFilename(size, ".jpg");
                            irImages.Add(vlString, resultBitmapCopy);
                        }
                        else
                        {
                            var imageInfo = irImages["VLImageInfo.gpbenc"] as VL_IMAGE_METADATA_VGPB;
                            if (imageInfo != null)
                            {
                                imageInfo = null;
                            }
                        }
                    }

                    // Raw IR pixel bytes are stored only when present, while the streaming header
                    // is stored in every case.
                    if (stremingFrame.PixelDataInBytes != null)
                    {
                        irImages.Add("IR.data", stremingFrame.PixelDataInBytes);
                    }

                    irImages.Add("Streaming.Header", stremingFrame.IrHeader);

                }
            }
            
            // The .is2 extension is added here, so fileName is passed without it.
            ZipFileLoader.SaveToZip(fileName + ".is2", dictionary, log, showProgressBar);
        }

        /// <summary>
        /// Groups user markers by kind into Points, Lines, Rectangles, Ellipses and Polygons, each
        /// keyed by marker name. It also rebuilds _userDefMarkersMap, numbering each kind's markers
        /// from 0 in Markers order, which is how FillUserDefinedMarkers(frame) pairs engine markers
        /// with plugin markers. Hot, cold and centre points and the centre box are left out. Any
        /// exception, such as two markers of one kind sharing a name, ends the fill silently and
        /// leaves the remaining kinds missing.
        /// </summary>
        private void FillUserDefinedMarkers(Dictionary<string, object> usrDefMarkers)
        {
            try
            {
                _userDefMarkersMap =
                    new Dictionary<IR_MARKER_TYPE, Dictionary<int, Marker>>();
                var pointMarkers = Markers.Where(m => m is PointMarker).ToList();

                // Points
                // ---------------------------------------------------------
                var points = new Dictionary<string, object>();
                _userDefMarkersMap[IR_MARKER_TYPE.POINT_MARKER] = new Dictionary<int, Marker>();
                int count = 0;
                foreach (var marker in pointMarkers)
                {
                    // Standard point kinds are skipped without using up an index, so user points
                    // are numbered 0, 1, 2 and so on without gaps.
                    if (marker is HotPointMarker ||
                        marker is ColdPointMarker ||
                        marker is CenterPointMarker) continue;
                    points.Add(marker.Name, marker.Instance);
                    _userDefMarkersMap[IR_MARKER_TYPE.POINT_MARKER][count++] = marker;
                }
                usrDefMarkers["Points"] = points;

                // Lines
                // ---------------------------------------------------------
                var lineMarkers = Markers.Where(m => m is LineMarker).ToList();
                var lines = new Dictionary<string, object>();
                _userDefMarkersMap[IR_MARKER_TYPE.POINT_LINE_MARKER] = new Dictionary<int, Marker>();
                count = 0;
                foreach (var marker in lineMarkers)
                {
                    lines.Add(marker.Name, marker.Instance);
                    _userDefMarkersMap[IR_MARKER_TYPE.POINT_LINE_MARKER][count++] = marker;
                }
                usrDefMarkers["Lines"] = lines;

                // Rectangles
                // ---------------------------------------------------------
                var rectangleMarkers = Markers.Where(m => m is RectangleMarker)?.ToList();
                var rectangles = new Dictionary<string, object>();
                _userDefMarkersMap[IR_MARKER_TYPE.RECTANGLE_MARKER] = new Dictionary<int, Marker>();
                count = 0;
                foreach (var marker in rectangleMarkers)
                {
                    // The centre box is skipped the same way, keeping rectangle indices
                    // contiguous.
                    if (marker is CenterBoxMarker) continue;
                    rectangles.Add(marker.Name, marker.Instance);
                    _userDefMarkersMap[IR_MARKER_TYPE.RECTANGLE_MARKER][count++] = marker;
                }
                usrDefMarkers["Rectangles"] = rectangles;

                // Ellipses
                // ---------------------------------------------------------
                var ellipsesMarkers = Markers.Where(m => m is EllipseMarker).ToList();
                var ellipses = new Dictionary<string, object>();
                _userDefMarkersMap[IR_MARKER_TYPE.POINT_ELLIPSE_MARKER] = new Dictionary<int, Marker>();
                count = 0;
                foreach (var marker in ellipsesMarkers)
                {
                    ellipses.Add(marker.Name, marker.Instance);
                    _userDefMarkersMap[IR_MARKER_TYPE.POINT_ELLIPSE_MARKER][count++] = marker;
                }
                usrDefMarkers["Ellipses"] = ellipses;

                // Polygons
                // ---------------------------------------------------------
                var polygonMarkers = Markers.Where(m => m is PolygonMarker).ToList();
                var polygons = new Dictionary<string, object>();
                _userDefMarkersMap[IR_MARKER_TYPE.POLYGON_MARKER] = new Dictionary<int, Marker>();
                count = 0;
                foreach (var marker in polygonMarkers)
                {
                    polygons.Add(marker.Name, marker.Instance);
                    _userDefMarkersMap[IR_MARKER_TYPE.POLYGON_MARKER][count++] = marker;
                }
                usrDefMarkers["Polygons"] = polygons;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Standard markers are filled before user-defined ones, and both read the _irImg produced
        /// for this frame.
        /// </summary>
        private void FillMarkerData(IRDataFrame_Streaming frame, ushort width, ushort height)
        {
            // fill standard markers
            FillStandardMarkers(frame, width, height);

            // fill user defined markers
            FillUserDefinedMarkers(frame);
        }

        /// <summary>
        /// Updates the four standard markers from the current frame. Hot and cold points take their
        /// pixel from the frame's marker statistics, while the centre point and centre box are
        /// placed from the frame size. Each then adds its temperatures to its chart series at the
        /// frame's receive time. Frames without pixel data are skipped, and any error is logged.
        /// </summary>
        private void FillStandardMarkers(IRDataFrame_Streaming frame, ushort width, ushort height)
        {
            if (frame.PixelData == null)
            {
                return;
            }

            try
            {
                var hpM = _irImg.Markers.GetStdMarker(IR_MARKER_TYPE.HOTSPOT_MARKER);
                var cpM = _irImg.Markers.GetStdMarker(IR_MARKER_TYPE.COLDSPOT_MARKER);

                // Hot and cold averages come from _irImg's standard markers for this frame index,
                // in TempUnit.
                var hpM_Avg = hpM.GetAvgTemp(frame.FrameIndex, TempUnit);
                var cpM_Avg = cpM.GetAvgTemp(frame.FrameIndex, TempUnit);

                // With autoscale the palette and the range follow the cold and hot averages.
                // LowRange is set before HighRange, each checked against the other's current
                // value. From 20..30 with new averages 35 and 40, LowRange 35 is refused (not
                // below 30) and HighRange 40 is accepted if MaxRange allows it, leaving 20..40.
                if (IsAutoScale)
                {
                    _palette.Settings.TempRange.SetLowBoundaryTemp(cpM_Avg);
                    _palette.Settings.TempRange.SetHighBoundaryTemp(hpM_Avg);
                    LowRange = cpM_Avg;
                    HighRange = hpM_Avg;
                }

                // Hotpoint
                // ---------------------------------------------------------
                var hotPointMarker = Markers.FirstOrDefault(m => m is HotPointMarker);
                if (hotPointMarker != null)
                {
                    var inner = (USER_DEFINED_MARKER_POINT) hotPointMarker.Instance;
                    var pixelIndexX = frame.MarkerStats.Hotpoint_Index.X;
                    var pixelIndexY = frame.MarkerStats.Hotpoint_Index.Y;
                    inner.markerPixelIndex.X = pixelIndexX;
                    inner.markerPixelIndex.Y = pixelIndexY;
                    ((PointMarker) hotPointMarker).OnCenterPixelChanged(pixelIndexX, pixelIndexY);

                    AddToCollection(hotPointMarker.AvgTemperaturesData, frame.FrameReceivedTime, hpM_Avg);
                }

                // Coldpoint
                // ---------------------------------------------------------

                var coldPointMarker = Markers.FirstOrDefault(m => m is ColdPointMarker);
                if (coldPointMarker != null)
                {
                    var inner = (USER_DEFINED_MARKER_POINT)coldPointMarker.Instance;
                    var pixelIndexX = frame.MarkerStats.Coldpoint_Index.X;
                    var pixelIndexY = frame.MarkerStats.Coldpoint_Index.Y;
                    inner.markerPixelIndex.X = pixelIndexX;
                    inner.markerPixelIndex.Y = pixelIndexY;
                    ((PointMarker)coldPointMarker).OnCenterPixelChanged(pixelIndexX, pixelIndexY);

                    AddToCollection(coldPointMarker.AvgTemperaturesData, frame.FrameReceivedTime, cpM_Avg);
                }

                // Center Point
                // ---------------------------------------------------------
                var centerPointMarker = Markers.FirstOrDefault(m => m is CenterPointMarker);
                if (centerPointMarker != null)
                {
                    var inner = (USER_DEFINED_MARKER_POINT) centerPointMarker.Instance;
                    // The centre pixel is half of each dimension minus one, with integer division:
                    // 320x240 gives (159, 119).
                    var pixelIndexX = (width / 2) - 1;
                    var pixelIndexY = (height / 2) - 1;
                    inner.markerPixelIndex.X = pixelIndexX;
                    inner.markerPixelIndex.Y = pixelIndexY;
                    ((PointMarker) centerPointMarker).OnCenterPixelChanged(pixelIndexX, pixelIndexY);

                    var cPM = _irImg.Markers.GetStdMarker(IR_MARKER_TYPE.CENTERPOINT_MARKER);
                    AddToCollection(centerPointMarker.AvgTemperaturesData, frame.FrameReceivedTime,
                        cPM.GetAvgTemp(frame.FrameIndex, TempUnit));
                }

                // Center Box
                // ---------------------------------------------------------
                var centerBox = Markers.FirstOrDefault(m => m is CenterBoxMarker);
                if (centerBox != null)
                {
                    var inner = (USER_DEFINED_MARKER_RECTANGLE) centerBox.Instance;
                    // The upper-left corner is a quarter of each dimension: 320x240 gives (80,
                    // 60).
                    var boundsLeft = width / 4;
                    var boundsTop = height / 4;
                    var boundsRight = width * 3 / 4;
                    var boundsBottom = height * 3 / 4;
                    inner.markerPixelIndexUL.X = boundsLeft;
                    inner.markerPixelIndexUL.Y = boundsTop;
                    // The LR index stored in the instance equals the bound sent to
                    // OnBoundsChanged. For 320x240, the stored LR is (240, 180), and the marker
                    // receives (240, 180).
                    inner.markerPixelIndexLR.X = boundsRight;
                    inner.markerPixelIndexLR.Y = boundsBottom;
                    ((RectangleMarker) centerBox).OnBoundsChanged(boundsLeft, boundsTop, boundsRight, boundsBottom);

                    var cbM = _irImg.Markers.GetStdMarker(IR_MARKER_TYPE.CENTERBOX_MARKER);

                    // All four centre box statistics come from the engine's centre box marker for
                    // this frame index; the MinMax series gets min and max together as one
                    // two-value point.
                    var cM_Avg = cbM.GetAvgTemp(frame.FrameIndex, TempUnit);
                    var cM_Min = cbM.GetMinTemp(frame.FrameIndex, TempUnit);
                    var cM_Max = cbM.GetMaxTemp(frame.FrameIndex, TempUnit);
                    var cM_StdDev = cbM.GetStdDev(frame.FrameIndex, TempUnit);

                    AddToCollection(centerBox.MinTemperaturesData, frame.FrameReceivedTime, cM_Min);
                    AddToCollection(centerBox.AvgTemperaturesData, frame.FrameReceivedTime, cM_Avg);
                    AddToCollection(centerBox.MaxTemperaturesData, frame.FrameReceivedTime, cM_Max);
                    AddToCollection(centerBox.MinMaxTemperaturesData, frame.FrameReceivedTime, cM_Min, cM_Max);
                    AddToCollection(centerBox.StandardDeviationsData, frame.FrameReceivedTime, cM_StdDev);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FillStandardMarkers", ex);
            }
        }

        /// <summary>
        /// For each plugin user marker index i, takes the engine's i-th user marker and pairs it
        /// with the next unused plugin marker of the same type in _userDefMarkersMap, using a
        /// per-type counter. If the engine reports a point, a rectangle, then a point, they pair
        /// with point 0, rectangle 0 and point 1. An error for one index is logged and the loop
        /// goes on.
        /// </summary>
        private void FillUserDefinedMarkers(IRDataFrame_Streaming frame)
        {
            var userMarkers = Markers.Where(m => m.UserDefinedMarker).ToList();
            Dictionary<IR_MARKER_TYPE, int> markerTypeOffsets = new Dictionary<IR_MARKER_TYPE, int>();
            markerTypeOffsets.Add(IR_MARKER_TYPE.POINT_MARKER, 0);
            markerTypeOffsets.Add(IR_MARKER_TYPE.POINT_LINE_MARKER, 0);
            markerTypeOffsets.Add(IR_MARKER_TYPE.RECTANGLE_MARKER, 0);
            markerTypeOffsets.Add(IR_MARKER_TYPE.POINT_ELLIPSE_MARKER, 0);
            markerTypeOffsets.Add(IR_MARKER_TYPE.POLYGON_MARKER, 0);

            for (int i = 0; i < userMarkers.Count; i++)
            {
                try
                {
                    if (i == _irImg.Markers.GetUserDefinedMarkerCount()) continue;
                    var irMarker = _irImg.Markers.GetUserDefinedMarkerByIndex(i);
                    var marker = _userDefMarkersMap[irMarker.Type][markerTypeOffsets[irMarker.Type]];

                    var avg = irMarker.GetAvgTemp(frame.FrameIndex, TempUnit);
                    var min = irMarker.GetMinTemp(frame.FrameIndex, TempUnit);
                    var max = irMarker.GetMaxTemp(frame.FrameIndex, TempUnit);
                    var stdDev = irMarker.GetStdDev(frame.FrameIndex, TempUnit);

                    // The counter moves on only after the lookup and all four statistics
                    // succeeded, so a marker that throws does not use up a plugin marker of its
                    // type.
                    markerTypeOffsets[irMarker.Type] += 1;

                    // The combination of min 10000 and average 0 is charted as NaN gaps instead of
                    // numbers.
                    if (CommonUtils.NearlyEqual(min, 10000) && CommonUtils.NearlyEqual(avg, 0))
                    {
                        AddToCollection(marker.AvgTemperaturesData, frame.FrameReceivedTime, double.NaN);
                        // Point markers keep only an average series; the min, max, min-max and
                        // deviation series belong to the other kinds.
                        if (irMarker.Type != IR_MARKER_TYPE.POINT_MARKER)
                        {
                            AddToCollection(marker.MinTemperaturesData, frame.FrameReceivedTime, double.NaN);
                            AddToCollection(marker.MaxTemperaturesData, frame.FrameReceivedTime, double.NaN);
                            AddToCollection(marker.MinMaxTemperaturesData, frame.FrameReceivedTime, double.NaN,
                                double.NaN);
                            AddToCollection(marker.StandardDeviationsData, frame.FrameReceivedTime, stdDev);
                        }
                    }
                    else
                    {
                        marker.AvgTemperaturesData.Append(frame.FrameReceivedTime, avg);
                        if (irMarker.Type != IR_MARKER_TYPE.POINT_MARKER)
                        {
                            AddToCollection(marker.MinTemperaturesData, frame.FrameReceivedTime, min);
                            AddToCollection(marker.MaxTemperaturesData, frame.FrameReceivedTime, max);
                            AddToCollection(marker.MinMaxTemperaturesData, frame.FrameReceivedTime, min, max);
                            AddToCollection(marker.StandardDeviationsData, frame.FrameReceivedTime, stdDev);
                        }
                    }
                }
                catch (ArgumentOutOfRangeException e)
                {
                    ZenmeRexLogger.Logger.LogException("FillUserDefinedMarkers", e);
                }
                catch (IndexOutOfRangeException ex)
                {
                    ZenmeRexLogger.Logger.LogException("FillUserDefinedMarkers", ex);
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("FillUserDefinedMarkers", e);
                }
            }
        }

        /// <summary>
        /// Keeps the series sorted by time with no repeated time. An empty series gets an append,
        /// and an existing time is ignored. A time before the first is inserted at 0, a time after
        /// the last is appended, and otherwise it goes before the first later time, so for times
        /// [t1, t3], t2 lands at index 1. Returns true only for the empty, before-first and
        /// after-last cases.
        /// </summary>
        private bool AddToCollection(XyDataSeries<DateTime, double> collection, DateTime frameTime, double value)
        {
            bool retVal = false;
            if (collection.Count == 0)
            {
                collection.Append(frameTime, value);
                retVal = true;
            }

            if (!retVal)
            {
                if (!collection.XValues.Contains(frameTime))
                {
                    if (collection.XMin.CompareTo(frameTime) > 0)
                    {
                        collection.Insert(0, frameTime, value);
                        retVal = true;
                    }

                    if (!retVal)
                    {
                        if (collection.XMax.CompareTo(frameTime) < 0)
                        {
                            collection.Append(frameTime, value);
                            retVal = true;
                        }
                    }

                    if (!retVal)
                    {
                        // Starting at index 1 is enough because the time was already found not to
                        // be before XMin.
                        for (int i = 1; i < collection.XValues.Count; i++)
                        {
                            var dataFrameTime = collection.XValues[i];
                            if (frameTime < dataFrameTime)
                            {
                                collection.Insert(i, frameTime, value);
                                break;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same ordering rules as the single-value overload, with min and max stored as the two Y
        /// values of one point.
        /// </summary>
        private bool AddToCollection(XyyDataSeries<DateTime, double> collection, DateTime frameTime, double minValue, double maxValue)
        {
            bool retVal = false;
            if (collection.Count == 0)
            {
                collection.Append(frameTime, minValue, maxValue);
                retVal = true;
            }

            if (!retVal)
            {
                if (!collection.XValues.Contains(frameTime))
                {
                    if (collection.XMin.CompareTo(frameTime) > 0)
                    {
                        collection.Insert(0, frameTime, minValue, maxValue);
                        retVal = true;
                    }

                    if (!retVal)
                    {
                        if (collection.XMax.CompareTo(frameTime) < 0)
                        {
                            collection.Append(frameTime, minValue, maxValue);
                            retVal = true;
                        }
                    }

                    if (!retVal)
                    {
                        for (int i = 1; i < collection.XValues.Count; i++)
                        {
                            var dataFrameTime = collection.XValues[i];
                            if (frameTime < dataFrameTime)
                            {
                                collection.Insert(i, frameTime, minValue, maxValue);
                                break;
                            }
                        }
                    }
                }
            }

            return retVal;

        }

        /// <summary>
        /// Builds the marker collection for GetAttachmentsData: standard markers first, then every
        /// user marker.
        /// </summary>
        private USER_DEFINED_MARKER_COLLECTION GetMarkers()
        {
            USER_DEFINED_MARKER_COLLECTION markersCollection = new USER_DEFINED_MARKER_COLLECTION();
            GetStandardMarkers(markersCollection);
            GetUserDefinedMarkers(markersCollection);
            return markersCollection;
        }

        /// <summary>
        /// For each standard marker present, points its wrapper at the marker's own Instance,
        /// replacing the point or rectangle made by CreateMarkerPoint or CreateMarkerRectangle.
        /// Name, enabled flag and colour are then set on that instance, so they are written into
        /// the live marker object too.
        /// </summary>
        private void GetStandardMarkers(USER_DEFINED_MARKER_COLLECTION markersCollection)
        {
            // Hot Point
            var hotPointMarker = Markers.FirstOrDefault(m => m is HotPointMarker);
            if (hotPointMarker != null)
            {
                var inner = (USER_DEFINED_MARKER_POINT) hotPointMarker.Instance;
                markersCollection.hotPoint = CreateMarkerPoint();
                markersCollection.hotPoint.markerPoint = inner;
                markersCollection.hotPoint.markerPoint.characteristics.markerName = "Hotpoint";
                markersCollection.hotPoint.markerPoint.characteristics.markerEnabledFlag = true;
                SetMarkerColor(markersCollection.hotPoint.markerPoint.characteristics, hotPointMarker.Color.ToString());
            }

            // Cold Point
            var coldPointMarker = Markers.FirstOrDefault(m => m is ColdPointMarker);
            if (coldPointMarker != null)
            {
                var inner = (USER_DEFINED_MARKER_POINT) coldPointMarker.Instance;
                markersCollection.coldPoint = CreateMarkerPoint();
                markersCollection.coldPoint.markerPoint = inner;
                markersCollection.coldPoint.markerPoint.characteristics.markerName = "Coldpoint";
                markersCollection.coldPoint.markerPoint.characteristics.markerEnabledFlag = true;
                SetMarkerColor(markersCollection.coldPoint.markerPoint.characteristics,
                    coldPointMarker.Color.ToString());
            }

            // Center Point
            var centerPointMarker = Markers.FirstOrDefault(m => m is CenterPointMarker);
            if (centerPointMarker != null)
            {
                var inner = (USER_DEFINED_MARKER_POINT) centerPointMarker.Instance;
                markersCollection.centerPoint = CreateMarkerPoint();
                markersCollection.centerPoint.markerPoint = inner;
                markersCollection.centerPoint.markerPoint.characteristics.markerName = "Centerpoint";
                markersCollection.centerPoint.markerPoint.characteristics.markerEnabledFlag = true;
                SetMarkerColor(markersCollection.centerPoint.markerPoint.characteristics,
                    centerPointMarker.Color.ToString());
            }

            // Center Box
            var centerBoxMarker = Markers.FirstOrDefault(m => m is CenterBoxMarker);
            if (centerBoxMarker != null)
            {
                var inner = (USER_DEFINED_MARKER_RECTANGLE) centerBoxMarker.Instance;
                markersCollection.centerBox = CreateMarkerRectangle();
                markersCollection.centerBox.markerRectangle = inner;
                markersCollection.centerBox.markerRectangle.characteristics.markerName = "Centerbox";
                markersCollection.centerBox.markerRectangle.characteristics.markerEnabledFlag = true;
                SetMarkerColor(markersCollection.centerBox.markerRectangle.characteristics,
                    centerBoxMarker.Color.ToString());
            }
        }

        /// <summary>
        /// Wraps each user marker by kind, again writing name, enabled flag and colour into the
        /// marker's own instance. A user marker of none of the five kinds still adds an empty
        /// wrapper.
        /// </summary>
        private void GetUserDefinedMarkers(USER_DEFINED_MARKER_COLLECTION markersCollection)
        {
            var userMarkers = Markers.Where(m => m.UserDefinedMarker).ToList();

            foreach (var userMarker in userMarkers)
            {
                var userDefMarker = new USER_DEFINED_MARKER_WRAPPER();
                if (userMarker is PointMarker)
                {
                    var inner = (USER_DEFINED_MARKER_POINT) userMarker.Instance;
                    userDefMarker.markerPoint = inner;
                    userDefMarker.markerPoint.characteristics.markerName = userMarker.Name;
                    userDefMarker.markerPoint.characteristics.markerEnabledFlag = true;
                    SetMarkerColor(userDefMarker.markerPoint.characteristics, userMarker.Color.ToString());
                }
                else if (userMarker is LineMarker)
                {
                    var inner = (USER_DEFINED_MARKER_POINT_LINE) userMarker.Instance;
                    userDefMarker.markerLine = inner;
                    userDefMarker.markerLine.characteristics.markerName = userMarker.Name;
                    userDefMarker.markerLine.characteristics.markerEnabledFlag = true;
                    SetMarkerColor(userDefMarker.markerLine.characteristics, userMarker.Color.ToString());
                }
                else if (userMarker is RectangleMarker)
                {
                    var inner = (USER_DEFINED_MARKER_RECTANGLE) userMarker.Instance;
                    userDefMarker.markerRectangle = inner;
                    userDefMarker.markerRectangle.characteristics.markerName = userMarker.Name;
                    userDefMarker.markerRectangle.characteristics.markerEnabledFlag = true;
                    SetMarkerColor(userDefMarker.markerRectangle.characteristics, userMarker.Color.ToString());
                }
                else if (userMarker is EllipseMarker)
                {
                    var inner = (USER_DEFINED_MARKER_POINT_ELLIPSE) userMarker.Instance;
                    userDefMarker.markerEllipse = inner;
                    userDefMarker.markerEllipse.characteristics.markerName = userMarker.Name;
                    userDefMarker.markerEllipse.characteristics.markerEnabledFlag = true;
                    SetMarkerColor(userDefMarker.markerEllipse.characteristics, userMarker.Color.ToString());
                }
                else if (userMarker is PolygonMarker)
                {
                    var inner = (USER_DEFINED_MARKER_POINT_POLYGON) userMarker.Instance;
                    userDefMarker.markerPolygon = inner;
                    userDefMarker.markerPolygon.characteristics.markerName = userMarker.Name;
                    userDefMarker.markerPolygon.characteristics.markerEnabledFlag = true;
                    SetMarkerColor(userDefMarker.markerPolygon.characteristics, userMarker.Color.ToString());
                }

                markersCollection.userDefinedMarkers.Add(userDefMarker);
            }
        }

        /// <summary>
        /// Wrapper holding a point at a new PointStructure with fresh characteristics.
        /// </summary>
        private USER_DEFINED_MARKER_WRAPPER CreateMarkerPoint()
        {
            var markerPoint = new USER_DEFINED_MARKER_WRAPPER();
            markerPoint.markerPoint = new USER_DEFINED_MARKER_POINT {markerPixelIndex = new PointStructure()};
            markerPoint.markerPoint.characteristics = CreateMarkerCharacteristics();
            return markerPoint;
        }

        private USER_DEFINED_MARKER_WRAPPER CreateMarkerRectangle()
        {
            USER_DEFINED_MARKER_WRAPPER markerRectangle = new USER_DEFINED_MARKER_WRAPPER();
            markerRectangle.markerRectangle = new USER_DEFINED_MARKER_RECTANGLE();
            markerRectangle.markerRectangle.markerPixelIndexUL = new PointStructure();
            markerRectangle.markerRectangle.markerPixelIndexLR = new PointStructure();
            markerRectangle.markerRectangle.characteristics = CreateMarkerCharacteristics();
            return markerRectangle;
        }

        /// <summary>
        /// Same pattern as CreateMarkerRectangle for an ellipse: both corner points allocated, plus
        /// fresh characteristics.
        /// </summary>
        private USER_DEFINED_MARKER_WRAPPER CreateMarkerEllipse()
        {
            USER_DEFINED_MARKER_WRAPPER markerEllipse = new USER_DEFINED_MARKER_WRAPPER();
            markerEllipse.markerEllipse = new USER_DEFINED_MARKER_POINT_ELLIPSE();
            markerEllipse.markerEllipse.markerPixelIndexUL = new PointStructure();
            markerEllipse.markerEllipse.markerPixelIndexLR = new PointStructure();
            markerEllipse.markerEllipse.characteristics = CreateMarkerCharacteristics();
            return markerEllipse;
        }

        private USER_DEFINED_MARKER_WRAPPER CreateMarkerLine()
        {
            USER_DEFINED_MARKER_WRAPPER markerLine = new USER_DEFINED_MARKER_WRAPPER();
            markerLine.markerLine = new USER_DEFINED_MARKER_POINT_LINE();
            markerLine.markerLine.markerPixelIndexStart = new PointStructure();
            markerLine.markerLine.markerPixelIndexFinish = new PointStructure();
            markerLine.markerLine.characteristics = CreateMarkerCharacteristics();
            return markerLine;
        }

        /// <summary>
        /// Only the characteristics are created here; no points are allocated for the polygon.
        /// </summary>
        private USER_DEFINED_MARKER_WRAPPER CreateMarkerPolygon()
        {
            USER_DEFINED_MARKER_WRAPPER markerPolygon = new USER_DEFINED_MARKER_WRAPPER();
            markerPolygon.markerPolygon = new USER_DEFINED_MARKER_POINT_POLYGON();
            markerPolygon.markerPolygon.characteristics = CreateMarkerCharacteristics();
            return markerPolygon;
        }

        /// <summary>
        /// Each call gives a new GUID string, so no two created characteristics share an ID;
        /// useImageEBT is set, the marker starts enabled and the name is empty.
        /// </summary>
        private MARKER_COMMON_CHARACTERISTICS CreateMarkerCharacteristics()
        {
            return new MARKER_COMMON_CHARACTERISTICS
            {
                uniqueIDString = Guid.NewGuid().ToString(),
                useImageEBT = true,
                markerEnabledFlag = true,
                markerName = ""
            };
        }

        /// <summary>
        /// Stores the colour as one MarkerColor item in a new configuration object and saves its
        /// serialized state into presentationSettingsXML, replacing whatever was there.
        /// </summary>
        private void SetMarkerColor(MARKER_COMMON_CHARACTERISTICS characteristics, string colorName)
        {
            int notUsed = 0;
            var visitor =
                ConfigData_Implementation.New("");
            visitor.AddConfigItem("MarkerColor", colorName, ref notUsed);
            characteristics.presentationSettingsXML = visitor.GetSerializedState();
        }

        /// <summary>
        /// Any change to the collection, whether add, remove, move or reset, sets _markersChanged.
        /// </summary>
        private void Markers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Marker marker in e.OldItems.Cast<Marker>())
                {
                }
            }

            _markersChanged = true;
        }

        /// <summary>
        /// Clamps to 0..255: -5 gives 0, 300 gives 255 and 128 passes through.
        /// </summary>
        private double GetBoundValue(double value)
        {
            if (value < 0.0)
            {
                return 0.0;
            }
            if (value > 255.0)
            {
                return 255.0;
            }
            return value;
        }

        private void OnBlendingLevelChanged()
        {
            BlendingLevelChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion // private functions

        /// <summary>
        /// Start-up order: stream mode, first focus read, device IP, auto range off, listener with
        /// its processing thread, focus polling, marker change hook, temporary visible data. _ip
        /// must be set before TurnOffAutoRange and StartPolling, which build their URLs from it.
        /// </summary>
        public LiveStreamingImageSourceModel(StreamingCamera_Interface camera_Interface, TEMP_UNIT tempUnit) : base(camera_Interface, tempUnit)
        {
            ZenmeRexLogger.Logger.LogDebug("LiveStreamingImageSourceModel ctor enter");
            _engine = camera_Interface;
            if (_engine == null)
            {
                ZenmeRexLogger.Logger.LogWarning("ENGINE IS NULL");
            }

            #region Setup the streaming mode
            // Single throws unless exactly one entry in StreamingModes matches the engine's
            // current mode; the setter then writes that mode back to the engine.
            CurrentStreamingMode = StreamingModes.Single(s => s.Mode == _engine.CurrentStreamMode);
            #endregion Setup the streaming mode

            #region Focus              
            if (FocusEnabled)
            {
                // Sets FocusValue from the camera before polling starts, so the first distance
                // pushed by UpdateFocus matches the camera's own focus.
                GetFocus();
            }
            #endregion Focus

            _ip = _engine.CurrentConnectedDevice.Device.DiscoveryInfo.DeviceIP;

            TurnOffAutoRange();

            #region Start Listener
            StartListener(_engine);
            #endregion // Start Listener

            #region Start Polling for Camera Focus
            if (FocusEnabled)
            {
                StartPolling();
            }
            #endregion // Start Polling for Camera Focus

            Markers.CollectionChanged += Markers_CollectionChanged;

            SetTempVL();

            ZenmeRexLogger.Logger.LogDebug("LiveStreamingImageSourceModel ctor exit");
        }

        /// <summary>
        /// Compared by reference; a new mode is written to the engine through CurrentStreamMode
        /// before being stored. Switching to IR_ONLY sets blending to 255 and raises
        /// BlendingLevelChanged. PropertyChanged is raised for this property and for IsFusion.
        /// </summary>
        public StreamingMode CurrentStreamingMode
        {
            get { return _currentStreamingMode; }
            set
            {
                if (!ReferenceEquals(_currentStreamingMode, value))
                {
                    CurrentStreamMode = value.Mode;
                    _currentStreamingMode = value;
                    if (_currentStreamingMode.Mode == StreamMode.IR_ONLY)
                    {
                        BlendingLevel = 255.0;
                        OnBlendingLevelChanged();
                    }
                    RaisePropertyChanged("CurrentStreamingMode");
                    RaisePropertyChanged("IsFusion");
                }
            }
        }

        /// <summary>
        /// No local field: reads and writes go straight to the engine.
        /// </summary>
        public override StreamMode CurrentStreamMode
        {
            get { return _engine.CurrentStreamMode; }
            set
            {
                _engine.CurrentStreamMode = value;
            }
        }

        public override IR_CAMERA_FAMILY CameraFamily
        {
            get { return IR_CAMERA_FAMILY.FLIRPATIENCE; }
        }

        /// <summary>
        /// A new label runs Calibrate and then raises the change event; setting the same label does
        /// nothing.
        /// </summary>
        public override string CalibrationRange
        {
            get
            {
                return _calibrationRange;
            }
            set
            {
                if (_calibrationRange != value)
                {
                    _calibrationRange = value;
                    Calibrate();
                    OnCalibrationRangeChanged();
                }
            }
        }

        /// <summary>
        /// Display labels in the current unit, computed lazily from the engine each time the
        /// sequence is enumerated.
        /// </summary>
        public override IEnumerable<string> CalibrationRanges
        {
            get
            {
                return _engine.RangeInfo.Select(x => x.GetDisplayLabel(_tempUnit));
            }
        }

        /// <summary>
        /// The value is applied to the current image when one exists and to EBT. The stored value
        /// is whatever EBT returns, so it can differ from the one requested. IsCalibrated is false
        /// only for the duration of the set.
        /// </summary>
        public override double Emissivity
        {
            get { return _emissivity; }
            set
            {
                if (!CommonUtils.NearlyEqual(_emissivity, value))
                {
                    IsCalibrated = false;
                    if (_irImg != null)
                    {
                        _irImg.SetEmissivity(value);
                    }
                    _emissivity = EBT.SetEmissivity(value);
                    IsCalibrated = true;
                    RaisePropertyChanged("Emissivity");
                }
            }
        }

        /// <summary>
        /// Stored rounded to two decimals, so 20.456 becomes 20.46.
        /// </summary>
        public override double BackgroundTemp
        {
            get { return _backgroundTemp; }
            set
            {
                if (!CommonUtils.NearlyEqual(_backgroundTemp, value))
                {
                    IsCalibrated = false;
                    if (_irImg != null)
                    {
                        _irImg.SetBackgroundTemp(value, TempUnit);
                    }
                    _backgroundTemp = Math.Round(EBT.SetBackgroundTemp(value, TempUnit), 2);
                    IsCalibrated = true;
                    RaisePropertyChanged("BackgroundTemp");
                }
            }
        }

        /// <summary>
        /// Takes a percentage, so 95 is applied as the coefficient 0.95. The stored value is EBT's
        /// returned coefficient times 100, cast to int, which truncates: 0.947 is stored as 94.
        /// </summary>
        public override double Transmission
        {
            get { return _transmission; }
            set
            {
                if (!CommonUtils.NearlyEqual(_transmission, value))
                {
                    IsCalibrated = false;
                    if (_irImg != null)
                    {
                        _irImg.SetTransmissionCorrectionCoefficient((float) (value*0.01));
                    }
                    _transmission = (int) (EBT.SetTransmissionCorrectionCoefficient((float) (value*0.01))*100.0f);
                    IsCalibrated = true;
                    RaisePropertyChanged("Transmission");
                }
            }
        }

        private int _autoFocus = 0;
        public override int AutoFocus
        {
            set
            {
                IsCalibrated = false;
                _autoFocus = value;
                IsCalibrated = true;

            }
        }

        public override IRDataFrame SavedIrDataFrame
        {
            get
            {
                if (_savedIRFrame != null)
                {
                    return IRDataFrame_Streaming.Clone(_savedIRFrame);
                }
                return null;
            }
        }

        /// <summary>
        /// With no visible frame yet, the getter returns null and, as a side effect, prepares
        /// temporary visible data through SetTempVL if none exists.
        /// </summary>
        public override VisibleDataFrame SavedVisibleDataFrame
        {
            get
            {
                if (_savedVisibleFrame != null)
                {
                    return VisibleDataFrame_Streaming.Clone(_savedVisibleFrame);
                }

                if (_temporaryVLData == null)
                {
                    SetTempVL();
                }
                return null;
            }
        }

        public override bool SupportsIRFusionBlending_Internal
        {
            get { return true; }
        }

        public override bool SupportsIRFusionBlending
        {
            get { return SupportsIRFusionBlending_Internal; }
        }

        public override bool FocusEnabled
        {
            get { return _engine != null && IsProvOrCreed; }
        }

        /// <summary>
        /// True when the upper-cased discovery model name contains any of the three substrings.
        /// This one test gates focus, multi-sharp capture, autocapture, live streaming and the
        /// focus thread.
        /// </summary>
        public bool IsProvOrCreed
        {
            get { return _engine.CurrentConnectedDevice.Device.DiscoveryInfo.ModelName.ToUpper().Contains("RSE") ||
                _engine.CurrentConnectedDevice.Device.DiscoveryInfo.ModelName.ToUpper().Contains("INVALID") ||
                _engine.CurrentConnectedDevice.Device.DiscoveryInfo.ModelName.ToUpper().Contains("TV"); }
        }

        /// <summary>
        /// Notifies only on a real change; the fallback in GetFocus writes the field directly and
        /// so raises nothing.
        /// </summary>
        public override int FocusValue
        {
            get { return _focusValue; }
            set
            {
                if (_focusValue != value)
                {
                    _focusValue = value;
                    RaisePropertyChanged("FocusValue");
                }
            }
        }

        public override string FocusDistance
        {
            get { return _focusDistance; }
            set
            {
                if (_focusDistance != value)
                {
                    _focusDistance = value;
                    RaisePropertyChanged("FocusDistance");
                }
            }
        }

        public bool IsSequencing { set; get; }

        public override bool SupportsMultiSharpCapture
        {
            get { return IsProvOrCreed; }
        }

        public override bool SupportsAutocapture
        {
            get { return IsProvOrCreed; }
        }

        public override bool SupportsLiveStreaming
        {
            get { return IsProvOrCreed; }
        }

        public override bool SupportsFocus
        {
            get { return IsProvOrCreed; }
        }

        /// <summary>
        /// LowRangeHigherLimit is updated even when the new value is then refused: with an alarm
        /// active it follows AlarmLowRange, otherwise the requested value. A value is accepted only
        /// if below HighRange and at least MinRange. With HighRange 40 and MinRange -20, 45 and -25
        /// are ignored and 10 is taken.
        /// </summary>
        public override double LowRange
        {
            get { return _lowRange; }
            set
            {
                if (!CommonUtils.NearlyEqual(_lowRange, value))
                {
                    if (TemperatureAlarm.Mode != ColorAlarmMode.NONE)
                    {
                        LowRangeHigherLimit = AlarmLowRange;
                    }
                    else
                    {
                        LowRangeHigherLimit = value;
                    }
                    if ((value < _highRange) && (value >= MinRange))
                    {
                        _lowRange = value;
                        RaisePropertyChanged("LowRange");
                        ClipTemperatureAlarm("low");
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of LowRange: a value is accepted only above LowRange and at most MaxRange, and
        /// HighRangeLowerLimit is updated first either way.
        /// </summary>
        public override double HighRange
        {
            get { return _highRange; }
            set
            {
                if (!CommonUtils.NearlyEqual(_highRange, value))
                {
                    if (TemperatureAlarm.Mode != ColorAlarmMode.NONE)
                    {
                        HighRangeLowerLimit = AlarmHighRange;
                    }
                    else
                    {
                        HighRangeLowerLimit = value;
                    }
                    if ((value > _lowRange) && (value <= MaxRange))
                    {
                        _highRange = value;
                        RaisePropertyChanged("HighRange");
                        ClipTemperatureAlarm("high");
                    }
                }
            }
        }

        /// <summary>
        /// The value is clamped before the comparison, so setting 300 when 255 is stored raises
        /// nothing.
        /// </summary>
        public override double BlendingLevel
        {
            get { return _blendingLevel; }
            set
            {
                value = GetBoundValue(value);
                if (!CommonUtils.NearlyEqual(_blendingLevel, value))
                {
                    _blendingLevel = value;
                    RaisePropertyChanged("BlendingLevel");
                }
            }
        }

        public event EventHandler BlendingLevelChanged;

        /// <summary>
        /// Creates the recorder once and reuses it, starting only when it is not already recording.
        /// Continuous recording names the file with GetNextContinuousFileName, otherwise
        /// GetNextSaveFilename, with .is3 added under SaveLocation. The start time is the last
        /// frame time when recording continuously after a frame has been seen, otherwise the
        /// current time.
        /// </summary>
        public override void StartRecording(RecordingSettings recordingSettings)
        {
            _shouldStop = false;
            _recordingSettings = recordingSettings;
            if (_engine != null)
            {
                var _width = _engine.Subwindow.Width;
                var _height = _engine.Subwindow.Height;
            }

            if (_videoRecorder == null)
            {
                _videoRecorder = CreateVideoRecorder();
            }
            if (!_videoRecorder.IsRecording)
            {
                string fileName = _recordingSettings.RecordContinuously ? GetNextContinuousFileName() : GetNextSaveFilename();
                string fullPath = Path.Combine(_recordingSettings.SaveLocation, fileName + ".is3");
                // Temporary visible data is prepared before recording starts if none exists yet.
                if (_temporaryVLData == null)
                {
                    SetTempVL();
                }
                _videoRecordingFileName = fullPath;
                if (_lastFrameDateTime != DateTime.MinValue && _recordingSettings.RecordContinuously)
                {
                    _videoRecorder.StartRecording(fullPath, _lastFrameDateTime);
                }
                else
                {
                    _videoRecorder.StartRecording(fullPath, DateTime.Now);
                }
            }
        }

        /// <summary>
        /// One visible JPEG track and one losslessly compressed IR track, both at 640x480, with no
        /// audio or auxiliary data track.
        /// </summary>
        private VideoRecorder CreateVideoRecorder()
        {
            int vlWidth = 640;
            int vlHeight = 480;

            var vlSettings =
                new[] {new VisualLightTrackSettings(1, 1, TrackTypeEnum.VIDEO, "V_SELMETRA_VL0/JPEG", 10, vlWidth, vlHeight, 30, 0.100f)};

            var irSettings = new[] { new IRTrackSettings(3, 3, TrackTypeEnum.VIDEO, "V_SELMETRA_IR0/HUFF", 10, vlWidth, vlHeight, CompressionScheme.HUFF_LOSSLESS) };
            AudioTrackSettings audioSettings = null;
            PeripheralDataTrackSettings auxDataTrackSettings = null;

            return new VideoRecorder(vlSettings, irSettings, audioSettings, auxDataTrackSettings);
        }

        /// <summary>
        /// Collects 60 IR frames while the focus motor sweeps. The capture queue is installed
        /// before the sweep command so frames from the start of the sweep are captured, and a 300
        /// ms pause follows the command, which itself can wait up to about 2.5 s for a reply.
        /// Returns the frames in arrival order, possibly more than 60, or null when fewer than 60
        /// arrived within 10 s.
        /// </summary>
        public override IRDataFrame[] GetMultiSharpIRDataFrames()
        {
            const int expectedFrameCount = 60;
            // Installing this queue diverts every incoming IR frame away from normal processing
            // until the 60 frames are taken or the wait ends.
            _queuedUpMultiSharpFrames = new ConcurrentQueue<IRDataFrame_Streaming>();
            SweepMotor(10, 10, 150, 20000);
            Thread.Sleep(300);
            // The wait ends after 10 s, so a camera that stops sending frames cannot block it.
            var finalTime = DateTime.Now.AddMilliseconds(10000);
            while (_queuedUpMultiSharpFrames.Count < expectedFrameCount && DateTime.Compare(DateTime.Now, finalTime) < 0)
            {
                Thread.Sleep(10);
            }
            var collectedFrames = _queuedUpMultiSharpFrames;
            // Clearing the field returns frame routing to _queuedUpFrames. Frames arriving between
            // the count check and this line still land in collectedFrames.
            _queuedUpMultiSharpFrames = null;
            // Too few frames came in time: nothing is captured, as when no frame was saved.
            if (collectedFrames.Count < expectedFrameCount)
            {
                return null;
            }
            var returnArray = new List<IRDataFrame>();
            foreach (var frame in collectedFrames)
            {
                returnArray.Add(frame);
            }
            return returnArray.ToArray();
        }

        /// <summary>
        /// Clears the stop flag and runs Sequencing from a pool task; the call returns at once.
        /// </summary>
        public void StartSequencing(AutoCaptureSettings sequenceSettings)
        {
            _stopSequencing = false;
            Task.Factory.StartNew(() =>
            {
                Sequencing(sequenceSettings);
            });
        }

        /// <summary>
        /// Only sets the flag: the loop sees it after its current interval wait, and saves already
        /// started still complete.
        /// </summary>
        public void StopSequencing()
        {
            _stopSequencing = true;
        }

        /// <summary>
        /// Tears down in order: base first, then the halt flag for the processing thread, queue
        /// draining, focus thread stop, frame storage disposal, queue removal and the two
        /// FreeAllocatedMemory calls. A recording still in progress is stopped, closed and its file
        /// deleted. Finally the remaining frame references are cleared.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _processingHaltRequested = true;
            StopListener();
            StopPolling();
            if (_frameStorage != null)
            {
                _frameStorage.Dispose();
                _frameStorage = null;
            }

            if (_queuedUpFrames != null)
            {
                while (!_queuedUpFrames.IsEmpty)
                {
                    IRDataFrame_Streaming frame = null;
                    _queuedUpFrames.TryDequeue(out frame);
                    frame = null;
                }
                _queuedUpFrames = null;
            }

            IRDataFrame_Streaming.FreeAllocatedMemory();

            if (_queuedUpFrames_Visible != null)
            {
                while (!_queuedUpFrames_Visible.IsEmpty)
                {
                    VisibleDataFrame_Streaming frame = null;
                    _queuedUpFrames_Visible.TryDequeue(out frame);
                    frame = null;
                }
                _queuedUpFrames_Visible = null;
            }

            VisibleDataFrame_Streaming.FreeAllocatedMemory();

            if (_videoRecorder != null)
            {
                if (_videoRecorder.IsRecording)
                {
                    _videoRecorder.StopRecording(DateTime.Now);
                    _videoRecorder.CloseMatroskaFile();
                    _startRecordingTime = DateTime.MinValue;
                    // The file is deleted only if a name was recorded and the file exists on disk.
                    if (!string.IsNullOrEmpty(_videoRecordingFileName) && File.Exists(_videoRecordingFileName))
                    {
                        File.Delete(_videoRecordingFileName);
                    }
                }
                _videoRecorder = null;
            }

            if (_temperatureSource != null)
            {
                _temperatureSource = null;
            }

            if (_savedIRFrame != null)
            {
                _savedIRFrame = null;
            }

            if (_savedVisibleFrame != null)
            {
                _savedVisibleFrame = null;
            }
        }
    }
}
