/*
 * Keeps one current thermal image for the whole process behind a static singleton and hands out
 * wrappers over its interfaces. LoadImage loads a file, calls Dispose to drop the previous image
 * and every cached wrapper, stores the new image and copies its model and serial number into
 * AssetInfo. Each wrapper property casts the current image to one interface on first read and
 * caches the result until the next Dispose. GetIsiImage loads a separate image per measurement
 * without touching this shared state, while GetMeasurementProperties reads from the current image.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.Interfaces.CameraTypes;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using System;
using static Selmetra.Thermography.SmartView.Components.IsiImage;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper
{
    public class IsiImageWrapper : IIsiImageWrapper
    {
        /// <summary>
        /// Used as the severity when the image info has none or an empty one.
        /// </summary>
        private const string SEVERITYNONE = "None";

        /// <summary>
        /// Created once; the constructor is private, so every caller shares this object and its
        /// single current image, and each load replaces the image for all callers.
        /// </summary>
        private static readonly IIsiImageWrapper _instance = new IsiImageWrapper();
        /// <summary>
        /// Null before the first load and after Dispose; ImageType and MovieFrameIndex then throw.
        /// </summary>
        private IsiImage _isiImage;
        private IImageInfoWrapper _imageInfoWrapper = null;
        private IFusionWrapper _fusionWrapper = null;
        private ICameraTypeWrapper _cameraTypeWrapper = null;
        private IAudioAnnotationContainerWrapper _audioAnnotationContainerWrapper = null;
        private IOANemesisImageWrapper _oANemesisImageWrapper = null;
        private IIsiImageFileWrapper _isiImageFileWrapper = null;
        private IAnnotationsContainerWrapper _annotationsContainerWrapper = null;
        private IHistogramWrapper _histogramWrapper = null;
        private IReferenceImagesContainerWrapper _referenceImagesContainerWrapper = null;
        private IMarkersWrapper _markersWrapper = null;
        /// <summary>
        /// Dispose does not clear this field, so fields such as MeasurementId keep their values
        /// across loads.
        /// </summary>
        private IImageAssetInfo _assetInfo = null;
        private ICapabilitiesWrapper _capabilitiesWrapper = null;

        private IsiImageWrapper()
        {
        }

        public static IIsiImageWrapper Instance { get { return _instance; } }
        public ImageTypes ImageType { get { return _isiImage.ImageType; } }
        /// <summary>
        /// Setting this directly does not reset the cached wrappers, so wrappers already built keep
        /// pointing at the earlier image. LoadImage calls Dispose before setting it.
        /// </summary>
        public IsiImage IsiImage { get { return _isiImage; } set { this._isiImage = value; } }
        public IImageInfoWrapper ImageInfoWrapper
        {
            get
            {
                // Built on first read and cached. If the image does not implement the interface,
                // the `as` cast hands the wrapper null, and the same holds for each property
                // below.
                if (_imageInfoWrapper == null)
                    _imageInfoWrapper = new ImageInfoWrapper(_isiImage as IImageInfo);
                return _imageInfoWrapper;
            }
        }
        public int MovieFrameIndex { get { return _isiImage.MovieFrameIndex; } }
        public IFusionWrapper FusionWrapper
        {
            get
            {
                if (_fusionWrapper == null)
                    _fusionWrapper = new FusionWrapper(_isiImage as IFusion);
                return _fusionWrapper;
            }
        }
        public ICameraTypeWrapper CameraTypeWrapper
        {
            get
            {
                // CameraTypeWrapper tolerates a null cast result and reports the default camera
                // type.
                if (_cameraTypeWrapper == null)
                    _cameraTypeWrapper = new CameraTypeWrapper(_isiImage as CameraType_Interface);
                return _cameraTypeWrapper;
            }
        }
        public IAudioAnnotationContainerWrapper AudioAnnotationContainerWrapper
        {
            get
            {
                if (_audioAnnotationContainerWrapper == null)
                    _audioAnnotationContainerWrapper = new AudioAnnotationContainerWrapper(_isiImage as IAudioAnnotationContainer);
                return _audioAnnotationContainerWrapper;
            }
        }
        public ICapabilitiesWrapper ImageCapabilitiesWrapper
        {
            get
            {
                // Dispose clears this cache field but does not call Dispose on the wrapper.
                if (_capabilitiesWrapper == null)
                    _capabilitiesWrapper = new ImageCapabilitiesWrapper(_isiImage as ICapabilities);
                return _capabilitiesWrapper;
            }
        }
        public IOANemesisImageWrapper OANemesisImageWrapper
        {
            get
            {
                // Casts to the concrete OANemesisImage class, so any other image class gives null.
                if (_oANemesisImageWrapper == null)
                    _oANemesisImageWrapper = new OANemesisImageWrapper(_isiImage as OANemesisImage);
                return _oANemesisImageWrapper;
            }
        }
        public IIsiImageFileWrapper IsiImageFileWrapper
        {
            get
            {
                if (_isiImageFileWrapper == null)
                    _isiImageFileWrapper = new IsiImageFileWrapper(_isiImage as IIsiImageFile);
                return _isiImageFileWrapper;
            }
        }
        public IAnnotationsContainerWrapper AnnotationsContainerWrapper
        {
            get
            {
                if (_annotationsContainerWrapper == null)
                    _annotationsContainerWrapper = new AnnotationsContainerWrapper(_isiImage as IAnnotationsContainer);
                return _annotationsContainerWrapper;
            }
        }
        public IHistogramWrapper HistogramWrapper
        {
            get
            {
                if (_histogramWrapper == null)
                    _histogramWrapper = new HistogramWrapper(_isiImage as IHistogram);
                return _histogramWrapper;
            }
        }
        public IReferenceImagesContainerWrapper ReferenceImagesContainerWrapper
        {
            get
            {
                if (_referenceImagesContainerWrapper == null)
                    _referenceImagesContainerWrapper = new ReferenceImagesContainerWrapper(_isiImage as IReferenceImagesContainer);
                return _referenceImagesContainerWrapper;
            }
        }
        public IMarkersWrapper MarkersWrapper
        {
            get
            {
                if (_markersWrapper == null)
                    _markersWrapper = new MarkersWrapper(_isiImage as IMarkers);
                return _markersWrapper;
            }
        }
        public IImageAssetInfo AssetInfo
        {
            get
            {
                if (_assetInfo == null)
                    _assetInfo = new Default.ImageAssetInfo();
                return _assetInfo;
            }
        }

        /// <summary>
        /// Replaces the current image. The cached wrappers are cleared, so ImageInfoWrapper
        /// reads the newly loaded image.
        /// </summary>
        public void LoadImage(string path)
        {
            // Loaded before Dispose, so if loading throws, the previous image and its wrappers
            // stay in place.
            IsiImage loadedImage = ImageLoader.LoadImage(path, null, false);
            // The old image is not passed to ImageLoader.UnloadImage here; only UnLoadImage does
            // that.
            Dispose();
            this.IsiImage = loadedImage;
            // AssetInfo survives the Dispose above, so only these two fields are refreshed for the
            // new image.
            this.AssetInfo.ModelName = ImageInfoWrapper.Model;
            this.AssetInfo.SerialNumber = ImageInfoWrapper.SerialNumber;
        }

        /// <summary>
        /// Releases the current image through ImageLoader but leaves the field and the cached
        /// wrappers set. With no image loaded it does nothing.
        /// </summary>
        public void UnLoadImage()
        {
            //Clean-up strategy when you no longer need the image.
            if (_isiImage != null)
                ImageLoader.UnloadImage(_isiImage);
        }

        /// <summary>
        /// Returns the singleton to an empty state. Each cached wrapper is disposed and nulled, so
        /// the next property read builds a new one over whatever image is current then. AssetInfo
        /// is kept.
        /// </summary>
        public void Dispose()
        {
            _imageInfoWrapper?.Dispose();
            _imageInfoWrapper = null;
            _fusionWrapper?.Dispose();
            _fusionWrapper = null;
            _cameraTypeWrapper?.Dispose();
            _cameraTypeWrapper = null;
            _audioAnnotationContainerWrapper?.Dispose();
            _audioAnnotationContainerWrapper = null;
            _oANemesisImageWrapper?.Dispose();
            _oANemesisImageWrapper = null;
            _isiImageFileWrapper?.Dispose();
            _isiImageFileWrapper = null;
            _annotationsContainerWrapper?.Dispose();
            _annotationsContainerWrapper = null;
            _histogramWrapper?.Dispose();
            _histogramWrapper = null;
            _referenceImagesContainerWrapper?.Dispose();
            _referenceImagesContainerWrapper = null;
            _markersWrapper?.Dispose();
            _markersWrapper = null;
            _isiImage = null;
            _capabilitiesWrapper = null;
        }

        /// <summary>
        /// Loads the measurement's file as a new image and returns the Image of an
        /// IsiImageSourceModel built from it in the requested unit. Returns null when the detail or
        /// its path is null, or after logging any exception thrown while loading or building.
        /// </summary>
        public IsiImage GetIsiImage(IMeasurementDetail measurementDetail, TemparatureUnit? temperatureUnits)
        {
            if (measurementDetail == null || measurementDetail.MeasFilePath == null)
            {
                return null;
            }

            // A null unit falls back to Celsius.
            TEMP_UNIT temperatureUnit = GetTemperatureUnit(temperatureUnits);

            try
            {
                //Load an Image.
                IsiImage _isiImage = ImageLoader.LoadImage(measurementDetail.MeasFilePath, null, false);
                // The local variable shadows the _isiImage field, so this load leaves the
                // singleton's current image untouched.
                IrImageSourceModel imageSourceModel = new IsiImageSourceModel(_isiImage, measurementDetail, temperatureUnit, false);
                return imageSourceModel?.Image;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetIsiImage: ", ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the current image rather than filename, which is only checked for null. Any
        /// exception is logged and rethrown, unlike GetIsiImage, which swallows it.
        /// </summary>
        public IMeasurementProperties GetMeasurementProperties(string filename)
        {
            if (filename == null)
            {
                return null;
            }
            IMeasurementProperties measurementProperties = new MeasurementProperties();
            try
            {
                // ToUniversalTime treats an Unspecified-kind time as local; for example, 10:00 at
                // UTC+2 becomes 08:00.
                measurementProperties.CaptureDate = ImageInfoWrapper.ImageTime.ToUniversalTime();
                // Markers of other types are skipped. If several markers share a type, the last
                // one's value wins.
                foreach (var marker in MarkersWrapper.Markers)
                {
                    if (marker is MarkerHot)
                    {
                        // Cast to MarkerRadiometric to reach TempRange. The null checks leave
                        // HotPoint unset when there is no range or no minimum.
                        var markerHot = marker as MarkerRadiometric;
                        if (markerHot.TempRange != null && markerHot.TempRange.Min != null)
                        {
                            measurementProperties.HotPoint = markerHot.TempRange.Min.Celsius;
                        }
                    }
                    else if (marker is MarkerCold)
                    {
                        var markerCold = marker as MarkerRadiometric;
                        if (markerCold.TempRange != null && markerCold.TempRange.Min != null)
                        {
                            measurementProperties.ColdPoint = markerCold.TempRange.Min.Celsius;
                        }
                    }
                    else if (marker is MarkerCenterPoint)
                    {
                        var markerCenterPoint = marker as MarkerRadiometric;
                        if (markerCenterPoint.TempRange != null && markerCenterPoint.TempRange.Min != null)
                        {
                            measurementProperties.CenterPoint = markerCenterPoint.TempRange.Min.Celsius;
                        }
                    }
                }
                // For example, a null or empty severity gives "None", while "High" stays "High".
                measurementProperties.Severity = string.IsNullOrEmpty(ImageInfoWrapper.Severity) ? SEVERITYNONE : ImageInfoWrapper.Severity;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetMeasurementProperties", e);
                // A bare throw keeps the original stack trace.
                throw;
            }

            return measurementProperties;
        }

        /// <summary>
        /// Reads the capture time of the current image, not of any file, converted to UTC.
        /// </summary>
        public DateTime GetMeasurementCaptureDateFromFile()
        {
            return ImageInfoWrapper.ImageTime.ToUniversalTime();
        }

        /// <summary>
        /// Fahrenheit and Kelvin map across; null or any other value gives Celsius.
        /// </summary>
        private TEMP_UNIT GetTemperatureUnit(TemparatureUnit? temperatureUnits)
        {
            TEMP_UNIT temperatureUnit = TEMP_UNIT.CELSIUS;
            if (temperatureUnits != null)
            {
                if (temperatureUnits == TemparatureUnit.Fahrenheit)
                    temperatureUnit = TEMP_UNIT.FAHRENHEIT;
                else if (temperatureUnits == TemparatureUnit.Kelvin)
                    temperatureUnit = TEMP_UNIT.KELVIN;
            }
            return temperatureUnit;
        }
    }
}
