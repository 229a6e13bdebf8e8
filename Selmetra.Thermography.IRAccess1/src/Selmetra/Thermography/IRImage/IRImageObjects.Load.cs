/*
 * Turns a loaded IS2 file into an image or movie object. LoadFromIS2Loader picks a kind from the
 * camera family the loader detected, constructs it, and calls Initialize. The constructors create
 * empty handles and fetch camera and image-info segments through the loader. Initialize asks the
 * kind's CreateIRSensor for a sensor (and, for FlexCam and Gladiator, a control image), stores it,
 * and then builds the palette, isotherm and alarm settings and finally the colour mapper from
 * them. A failed Initialize disposes the object, and the caller gets null with the error code. The
 * movie path follows the same order but accepts only the Romulus family.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess1;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IS2;
using SmartHandles;

namespace Selmetra.Thermography.IRImage
{
    // Making an image or movie object of a loaded IS2 file: the camera family the loader detected
    // picks the kind; the kind finds its image information, sensor data and control image in the
    // file's segments and builds its sensor, control image, palette, isotherm and alarm settings
    // and colour mapper. A file whose sensor cannot be built (data or calibration segments this
    // layer does not read) gives no object and err 5023.
    internal abstract partial class IRLoadableBase
    {
        /// <summary>
        /// Stores the loader handle that each kind's CreateIRSensor later reads its segments
        /// through.
        /// </summary>
        protected IRLoadableBase(LoaderHandle loader)
        {
            _loader = loader;
        }
    }

    internal abstract partial class IRImageBase_WithProperties
    {
        /// <summary>
        /// Returned by Initialize when CreateIRSensor gives no sensor and leaves err at 0.
        /// </summary>
        protected const int ERROR_OBJECT_NOT_FOUND = 5023;

        protected IRImageBase_WithProperties(LoaderHandle loader) : base(loader)
        {
            // Starts as an empty handle.
            _meterData = new MeterDataHandle();
        }

        /// <summary>The units temperatures are handed out in: those asked for, or the image's default units for an unknown unit.</summary>
        protected TemperatureUnit GetTemperatureDataUnits(TemperatureUnit desiredTempUnits)
        {
            // For example, UnknownTempUnit gives GetDefaultTempUnits(), and Kelvin gives Kelvin
            // unchanged.
            return desiredTempUnits == TemperatureUnit.UnknownTempUnit ? GetDefaultTempUnits() : desiredTempUnits;
        }

        /// <summary>The number of colours the palette paints with (256 when the image has no palette data).</summary>
        protected static int GetPaletteColorCount(IRPaletteScaleProxy paletteSettings)
        {
            // A null paletteSettings and a palette without data both leave paletteData null, which
            // selects the 256 default.
            IIRPaletteData paletteData = paletteSettings?.GetIRPaletteData();
            // The palette size field is cast to int as the colour count.
            return paletteData == null ? 256 : (int)paletteData.ReadPaletteSizeField();
        }
    }

    internal abstract partial class IRImageBase
    {
        /// <summary>
        /// Every handle starts empty, and later steps fill them with reset. Only the camera info
        /// and the image info are loaded here.
        /// </summary>
        protected IRImageBase(LoaderHandle loader, uint openFlags) : base(loader)
        {
            _openFlags = openFlags;
            _irSensor = new IRSensorHandle();
            _controlImage = new ControlImageHandle();
            _tcMapper = new TCMapperHandle();
            _mapper = new CoordinatesMapperHandle();
            _blendingLevel = new BlendingLevelHandle();
            _upgradedFeatures = new UpgradedFeaturesHandle();
            _cameraInfo = new CameraInfoHandle();
            _iiFlexCam = new FlexCamHandle();
            _paletteSettings = new PaletteSettingsHandle();
            _isothermSettings = new IsothermSettingsHandle();
            _colorAlarmSettings = new ColorAlarmSettingsHandle();
            _irFOVControl = new FOVControlHandle();
            _vlFOVControl = new FOVControlHandle();
            _irLensDescription = new StringHandle();
            _irLensSerialNumber = new StringHandle();
            // The camera info is looked up under either of two segment types.
            _cameraInfo.reset(IIRDataServices.GetData<IIRCameraInfo2>(loader.Get(), SegmentType.CameraInfo, SegmentType.Camera_Info));
            // The ST_IRIMAGE_INFO segment is read into _iiFlexCam for every kind, and the FlexCam
            // sensor is built from it.
            _iiFlexCam.reset(IIRDataServices.GetData<IIRImageInfo>(loader.Get(), SegmentType.ST_IRIMAGE_INFO));
        }

        /// <summary>Builds the kind's sensor and control image; null sensor with err when the file lacks what it needs.</summary>
        protected abstract IRSensor CreateIRSensor(ref ControlImage controlImage, ref int err);

        /// <summary>Takes the sensor and control image and sets up what paints and measures the image; 0 or an error code.</summary>
        protected int Initialize()
        {
            // err starts at 0 so that a kind returning null without setting err is reported as
            // ERROR_OBJECT_NOT_FOUND.
            int err = 0;
            ControlImage controlImage = null;
            IRSensor irSensor = CreateIRSensor(ref controlImage, ref err);
            if (irSensor == null)
            {
                // The control image is not stored yet, so it is disposed here rather than left
                // behind.
                controlImage?.Dispose();
                return err != 0 ? err : ERROR_OBJECT_NOT_FOUND;
            }
            // The sensor and control image are stored before the settings and the mapper are
            // built.
            _irSensor.reset(irSensor);
            _controlImage.reset(controlImage);
            LoadUpgradedFeaturesData_V1();
            CheckRadiometryCoefficients_ImageTypeSpecific();
            // Without palette data no palette settings are created, _paletteSettings stays empty,
            // and the mapper below gets 256 colours.
            if (GetPaletteData_ImageTypeSpecific() != null)
            {
                CreatePaletteSettings();
            }
            CreateIsothermSettings();
            CreateTemperatureAlarmSettings();
            // err is reset so that only the mapper factory's result decides what Initialize
            // returns.
            err = 0;
            // The colour mapper combines the palette's colour count, the sensor and the palette,
            // isotherm and alarm setups.
            _tcMapper.reset(TCMapperFactory.New(GetPaletteColorCount(_paletteSettings.get()), irSensor, GetPaletteSetup(), GetIsothermSetup(), GetTemperatureAlarmSetup(), ref err));
            return err;
        }

        /// <summary>
        /// Creates the image kind for the detected camera family and initializes it. It gives null
        /// with err set when the family is unknown or Initialize fails.
        /// </summary>
        protected static IRImageBase LoadFromIS2Loader(LoaderHandle loader, uint openFlags, ref ImageTypes fileType, ref int err)
        {
            // fileType stays InvalidFileType on every failure path.
            fileType = ImageTypes.InvalidFileType;
            IRImageBase image;
            switch (loader.Get().GetDetectedTIDeviceFamily())
            {
                // The DM320 and DM642 families both load as FlexCam images.
                case TI_FAMILY.TI_FAMILY_DM320:
                case TI_FAMILY.TI_FAMILY_DM642:
                    image = new IRImageFlexCam(loader, openFlags);
                    break;
                case TI_FAMILY.TI_OMAPL138:
                    image = new IRImageGladiator(loader, openFlags);
                    break;
                case TI_FAMILY.TI_FAMILY_OMAP:
                    image = new IRImageNemesis(loader, openFlags);
                    break;
                case TI_FAMILY.IR3700:
                    image = new IRImagePritara(loader, openFlags);
                    break;
                case TI_FAMILY.Romulus:
                    image = new IRImageRomulus(loader, openFlags);
                    break;
                default:
                    // No object takes the loader for an unknown family, so it is disposed here and
                    // err becomes 13.
                    loader.Dispose();
                    err = 13;
                    return null;
            }
            // A non-zero result from Initialize disposes the half-built image, and null is
            // returned.
            err = image.Initialize();
            if (err != 0)
            {
                image.Dispose();
                return null;
            }
            // Only a fully initialized image is reported as a static image.
            fileType = ImageTypes.IR_IMAGE_TYPE_STATIC;
            return image;
        }
    }

    internal partial class IRImageFlexCam
    {
        public IRImageFlexCam(LoaderHandle loader, uint openFlags) : base(loader, openFlags)
        {
            // Creates the serial number handle empty.
            _tiDeviceSerialNumber = new StringHandle();
        }

        protected override IRSensor CreateIRSensor(ref ControlImage controlImage, ref int err)
        {
            IS2Loader loader = _loader.Get();
            // The sensor is built from the image info, the sensor data and the FlexCam
            // coefficients segment; err comes only from this call.
            IRSensorFlexCam sensor = IRSensorFlexCam.New(_iiFlexCam.get(), IIRDataServices.GetIRSensorData(loader),
                IIRDataServices.GetData<IIRImageCoefficientsFlexCam>(loader, SegmentType.IRIMAGE_COEFFICIENTS_FLEXCAM), ref err);
            // The control image is built only when both the sensor and the control image data
            // exist.
            IControlImageFlexCam vl = GetControlImage();
            if (sensor != null && vl != null)
            {
                // The control image's error goes to vlErr, so a failed control image leaves
                // controlImage null without failing the load.
                int vlErr = 0;
                // The control image is sized to the sensor's width and height, cast to ushort.
                controlImage = ControlImageFlexCam.New(vl, (ushort)sensor.GetSize().Width, (ushort)sensor.GetSize().Height, ref vlErr);
            }
            return sensor;
        }
    }

    internal partial class IRImageGladiator
    {
        public IRImageGladiator(LoaderHandle loader, uint openFlags) : base(loader, openFlags)
        {
            _tiDeviceSerialNumber = new StringHandle();
            // The simple image info is kept as a plain reference, not in a handle, and is used
            // both for the sensor and for the control image.
            _iiGladiator = IIRDataServices.GetData<IIRSimpleImageInfo>(loader.Get(), SegmentType.IRSimpleImageInfo);
        }

        protected override IRSensor CreateIRSensor(ref ControlImage controlImage, ref int err)
        {
            IS2Loader loader = _loader.Get();
            // The Gladiator sensor uses the simple image info, the sensor data and the Gladiator
            // coefficients segment.
            IRSensorGladiator sensor = IRSensorGladiator.New(_iiGladiator, IIRDataServices.GetIRSensorData(loader),
                IIRDataServices.GetData<IIRImageCoefficientsGladiator>(loader, SegmentType.IRIMAGE_COEFFICIENTS_GLADIATOR), ref err);
            IControlImageDataRGB565 vl = GetControlImage();
            if (sensor != null && vl != null)
            {
                int vlErr = 0;
                // Unlike FlexCam, the control image takes the image info and fusion parameters
                // rather than the sensor size.
                controlImage = ControlImageGladiator.New(vl, _iiGladiator, GetFusionParameters(), ref vlErr);
            }
            return sensor;
        }
    }

    internal partial class IRImageNemesis
    {
        public IRImageNemesis(LoaderHandle loader, uint openFlags) : base(loader, openFlags)
        {
            _internalPaletteScaleSetupView = new PaletteScaleProxyHolder();
            // Reads the device info and the Nemesis image-info segment.
            _cameraInfoNemesis = IIRDataServices.GetTIDeviceInfo3(loader.Get());
            _imageInfoNemesis = IIRDataServices.GetData<IIRImageInfoV1>(loader.Get(), SegmentType.SegmentType_NemesisInfo);
        }

        protected override IRSensor CreateIRSensor(ref ControlImage controlImage, ref int err)
        {
            // Builds no control image, so controlImage stays null. Calibration comes from
            // SEGMENT_CAL_DATA.
            return IRSensorNemesis.New(_imageInfoNemesis, IIRDataServices.GetIRSensorData(_loader.Get()),
                IIRDataServices.GetData<INemesisCalData>(_loader.Get(), SegmentType.SEGMENT_CAL_DATA), ref err);
        }
    }

    internal partial class IRImagePritara
    {
        public IRImagePritara(LoaderHandle loader, uint openFlags) : base(loader, openFlags)
        {
            _internalPaletteScaleSetupView = new PritaraPaletteScaleProxyHolder();
            // Pritara reads its image info from SEGMENT_IMAGEINFO.
            _cameraInfoPritara = IIRDataServices.GetTIDeviceInfo3(loader.Get());
            _imageInfoPritara = IIRDataServices.GetData<IIRImageInfoV1>(loader.Get(), SegmentType.SEGMENT_IMAGEINFO);
        }

        protected override IRSensor CreateIRSensor(ref ControlImage controlImage, ref int err)
        {
            // The sensor data is read from T_DATA_IR_SENSOR_DATA, and no calibration segment is
            // passed.
            return IRSensorPritara.New(_imageInfoPritara, GetIRSensorData(SegmentType.T_DATA_IR_SENSOR_DATA, null), ref err);
        }
    }

    internal partial class IRImageRomulus
    {
        public IRImageRomulus(LoaderHandle loader, uint openFlags) : base(loader, openFlags)
        {
            _internalPaletteScaleSetupView = new RomulusPaletteScaleProxyHolder();
            _cameraInfoRomulus = IIRDataServices.GetTIDeviceInfo3(loader.Get());
            // The image info is taken from either ST_IRIMAGE_INFO or SEGMENT_IMAGEINFO.
            _imageInfoRomulus = IIRDataServices.GetData<IIRImageInfoV1>(loader.Get(), SegmentType.ST_IRIMAGE_INFO, SegmentType.SEGMENT_IMAGEINFO);
        }

        protected override IRSensor CreateIRSensor(ref ControlImage controlImage, ref int err)
        {
            // Builds the sensor from the Romulus sensor data (flag false) and SEGMENT_CAL_DATA,
            // with no control image.
            return IRSensorRomulus.New(_imageInfoRomulus, IIRDataServices.GetIRTSensorData(false, _loader.Get()),
                IIRDataServices.GetData<IRomulusCalData>(_loader.Get(), SegmentType.SEGMENT_CAL_DATA), ref err);
        }
    }
}

namespace Selmetra.Thermography.IRImage
{
    internal abstract partial class IRMovieObjectBase
    {
        /// <summary>
        /// Sets up the same handles as an image, plus the video data, and has no control image.
        /// </summary>
        protected IRMovieObjectBase(LoaderHandle loader, uint openFlags) : base(loader)
        {
            _openFlags = openFlags;
            _irSensor = new IRSensorHandle();
            // The video data and the frame map are both read from the same TDataMovie segment,
            // through two different interfaces.
            _videoSegment = new VideoDataHandle(IIRDataServices.GetData<IVideoData>(loader.Get(), SegmentType.TDataMovie));
            _frameMapSegment = new VideoFrameHandle(IIRDataServices.GetData<IVideoIRFrameData>(loader.Get(), SegmentType.TDataMovie));
            _tcMapper = new TCMapperHandle();
            _mapper = new CoordinatesMapperHandle();
            _blendingLevel = new BlendingLevelHandle();
            _upgradedFeatures = new UpgradedFeaturesHandle();
            _cameraInfo = new CameraInfoHandle();
            _iiFlexCam = new FlexCamHandle();
            _paletteSettings = new PaletteSettingsHandle();
            _isothermSettings = new IsothermSettingsHandle();
            _colorAlarmSettings = new ColorAlarmSettingsHandle();
            _irFOVControl = new FOVControlHandle();
            _vlFOVControl = new FOVControlHandle();
            _irLensDescription = new StringHandle();
            _irLensSerialNumber = new StringHandle();
            _cameraInfo.reset(IIRDataServices.GetData<IIRCameraInfo2>(loader.Get(), SegmentType.CameraInfo, SegmentType.Camera_Info));
        }

        protected abstract IRSensor CreateIRSensor(ref int err);

        /// <summary>Builds the sensor and what paints and measures the frames; 0 or an error code.</summary>
        protected int Initialize()
        {
            int err = 0;
            // Movies build only a sensor; there is no control image to dispose when this fails.
            IRSensor irSensor = CreateIRSensor(ref err);
            if (irSensor == null)
            {
                // As with images, a null sensor without an error code is reported as
                // ERROR_OBJECT_NOT_FOUND.
                return err != 0 ? err : ERROR_OBJECT_NOT_FOUND;
            }
            _irSensor.reset(irSensor);
            LoadUpgradedFeaturesData_V1();
            CheckRadiometryCoefficients_ImageTypeSpecific();
            if (GetPaletteData_ImageTypeSpecific() != null)
            {
                CreatePaletteSettings();
            }
            CreateIsothermSettings();
            CreateTemperatureAlarmSettings();
            err = 0;
            // Unlike the image path, the mapper is handed the palette, isotherm and alarm settings
            // objects themselves.
            _tcMapper.reset(TCMapperFactory.New(GetPaletteColorCount(_paletteSettings.get()), irSensor, _paletteSettings.get(), _isothermSettings.get(), _colorAlarmSettings.get(), ref err));
            return err;
        }

        /// <summary>Movies are made by the Romulus cameras; other files give no movie and err 13.</summary>
        protected static IRMovieObjectBase LoadFromIS2Loader(LoaderHandle loader, uint openFlags, ref ImageTypes fileType, ref int err)
        {
            fileType = ImageTypes.InvalidFileType;
            // A non-Romulus family disposes the loader and gives err 13.
            if (loader.Get().GetDetectedTIDeviceFamily() != TI_FAMILY.Romulus)
            {
                loader.Dispose();
                err = 13;
                return null;
            }
            // The Romulus movie is created here; the loader handle was passed to it earlier.
            IRMovieObjectBase movie = new IRMovieObjectRomulus(loader, openFlags);
            err = movie.Initialize();
            if (err != 0)
            {
                // A failed Initialize disposes the movie, and fileType stays InvalidFileType.
                movie.Dispose();
                return null;
            }
            // Only an initialized movie is reported as IR_IMAGE_TYPE_MOVIE.
            fileType = ImageTypes.IR_IMAGE_TYPE_MOVIE;
            return movie;
        }
    }

    internal partial class IRMovieObjectRomulus
    {
        public IRMovieObjectRomulus(LoaderHandle loader, uint openFlags) : base(loader, openFlags)
        {
            _internalPaletteScaleSetupView = new RomulusMoviePaletteScaleProxyHolder();
            _cameraInfoRomulus = IIRDataServices.GetTIDeviceInfo3(loader.Get());
            _imageInfoRomulus = IIRDataServices.GetData<IIRImageInfoV1>(loader.Get(), SegmentType.ST_IRIMAGE_INFO, SegmentType.SEGMENT_IMAGEINFO);
        }

        protected override IRSensor CreateIRSensor(ref int err)
        {
            // Movie sensor data comes from the movie variant of the sensor data reader, with the
            // same calibration segment as a Romulus image.
            return IRSensorRomulus.New(_imageInfoRomulus, IIRDataServices.GetIRTSensorData_Movie(false, _loader.Get()),
                IIRDataServices.GetData<IRomulusCalData>(_loader.Get(), SegmentType.SEGMENT_CAL_DATA), ref err);
        }
    }
}
