/*
 * Exposes camera and lens metadata for a single IR image or IR movie object, chosen by the
 * constructor used. Almost every property reads from the image when one is held and otherwise from
 * the movie object. Raw source values are turned into presentable ones: packed versions become
 * dotted strings, calibration ticks become a UTC DateTime, and the add-on lens type decides
 * whether add-on or primary lens data is reported. ModelName, IRLensDescription and
 * IRLensSerialNumber are computed once and cached, so later changes in the source are not seen,
 * while the other properties query the source on every call.
 */
using System;
using Selmetra.Thermography.IRAccess;
using System.Drawing;

namespace Selmetra.Thermography.IRAccess1
{
    internal class IRCameraInfoImpl : IRCameraInfo3
    {
        private IRImgISI _irImg;
        private IRMovieObjectISI _IRMovieObject;
        /// <summary>
        /// These are caches for the lazily built strings, where null means not computed yet. An
        /// empty string is stored when the source returns null, so the lookup is not repeated.
        /// </summary>
        private string _modelName;
        private string _lensSerial;
        private string _lensDescription;

        #region ctor's
        /// <summary>
        /// Leaves _irImg null, so every image-first property falls through to the movie object.
        /// </summary>
        internal IRCameraInfoImpl(IRMovieObjectISI irMovieObject)
        {
            _irImg = null;
            _IRMovieObject = irMovieObject;
        }

        internal IRCameraInfoImpl(IRImgISI irImg)
        {
            _irImg = irImg;
            _IRMovieObject = null;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the image this object was built with, or null for a movie-based instance;
        /// IRMovieObjectProperty is the mirror case.
        /// </summary>
        public virtual IRImg IRImage
        {
            get
            {
                return _irImg;
            }
        }

        public virtual IRMovieObject IRMovieObjectProperty
        {
            get
            {
                return _IRMovieObject;
            }
        }

        /// <summary>
        /// IR Sensor Size (in pixels) which is a total number of 
        /// calibrated sensors
        /// </summary>
        public virtual Size IRSensorSize
        {
            get
            {
                // The movie branch below runs whenever no image is held.
                IRImgISI irImg = _irImg;
                if (irImg != null)
                {
                    Size size = irImg.IRSensorSize;
                    // Keeps this wrapper reachable until the value has been read; the same pattern
                    // follows each source call in this class.
                    System.GC.KeepAlive(this);

                    return size;                    
                }
               
                Size movieSize = _IRMovieObject.IRSensorSize;
                System.GC.KeepAlive(this);

                return movieSize;
            }
        }

        /// <summary>
        /// Visible Light (VL) Sensor Size (in pixels) which includes
        /// all visible light sensors
        /// </summary>
        public virtual Size VLSensorSize
        {
            get
            {
                IRImgISI irImg = _irImg;
                if (irImg != null)
                {
                    Size size = irImg.VLSensorSize;
                    System.GC.KeepAlive(this);

                    return size;
                    
                }
               
                Size movieSize = _IRMovieObject.VLSensorSize;
                System.GC.KeepAlive(this);

                return movieSize;
            }
        }

        /// <summary>
        /// Model with revision number
        /// </summary>
        public virtual String ModelName
        {
            get
            {
                if (_modelName == null)
                {
                    IRImgISI irImg = _irImg;
                    if (irImg != null)
                    {
                        // Both sources are queried in turn, so if both were set the movie's name
                        // would win; each constructor sets only one of them.
                        _modelName = irImg.GetTIDeviceModelName();
                    }

                    IRMovieObjectISI irMo = _IRMovieObject;
                    if (irMo != null)
                    {
                        _modelName = irMo.GetTIDeviceModelName();
                    }

                    if (_modelName == null)
                        _modelName = String.Empty;
                    else
                    {
                        // Only NUL, CR, LF and tab are stripped from the ends, and spaces are
                        // kept, so ABC followed by CR LF becomes ABC.
                        char[] wsChars = new char[] { (char)0, '\r', '\n', '\t' };
                        _modelName = _modelName.Trim(wsChars);
                    }
                }

                System.GC.KeepAlive(this);

                return _modelName;
            }
        }

        /// <summary>
        /// Company which camera belongs to.
        /// </summary>
        public virtual String CompanyName
        {
            get
            {
                return ("Example Imaging");
            }
        }

        /// <summary>
        /// Camera serial number (without any dashes or spaces) 
        /// </summary>
        public virtual String SerialNumber
        {
            get
            {
                IRImgISI irImg = _irImg;
                if (irImg != null)
                {
                    String tmp = irImg.GetTIDeviceSerialNumber();
                    System.GC.KeepAlive(this);

                    return tmp;
                }

                String irMovieSerial = _IRMovieObject.GetTIDeviceSerialNumber();
                System.GC.KeepAlive(this);

                return irMovieSerial;
            }
        }

        /// <summary>
        /// OCA software version in major.minor.fix format
        /// </summary>
        public virtual String OCASoftwareVersion
        {
            get
            {
                uint v;
                IRImgISI irImg = _irImg;
                if (irImg != null)
                {
                    v = irImg.GetEncodedTIDeviceSoftwareVersion();
                }
                else
                {
                    v = _IRMovieObject.GetEncodedTIDeviceSoftwareVersion();
                }

                // A set top bit means no version is available and yields an empty string, which
                // also limits the major part to 0–127. Otherwise the bytes from high to low are
                // major, minor, third part and an extra byte; a nonzero extra byte is joined to
                // the third as a 16-bit number. Thus 0x01020300 gives 1.2.3 and 0x01020304 gives
                // 1.2.772 (0x0304).
                if ((v & 0x80000000) != 0)
                {
                    System.GC.KeepAlive(this);
                    return String.Empty;
                }

                uint part1 = (v >> 24);
                uint part2 = (v>>16) & 0xff;
                uint part3 = (v>>8) & 0xff;
                uint part_fix = (v) & 0xff;
                if (part_fix != 0)
                    part3 = (part3 << 8) | part_fix;

                String tmp = part1.ToString() + "." + part2.ToString() + "."
                    + part3.ToString();

                System.GC.KeepAlive(this);
                return tmp;
            }
        }

        /// <summary>
        /// DSP software version in major.minor.fix format
        /// </summary>
        public virtual String DSPSoftwareVersion
        {
            get
            {
                uint v;
                IRImgISI irImg = _irImg;
                if (irImg != null)
                {
                    v = irImg.GetEncodedTIDeviceFirmwareVersion();
                }
                else
                {
                    v = _IRMovieObject.GetEncodedTIDeviceFirmwareVersion();
                }

                // Decodes the firmware value the same way OCASoftwareVersion decodes the software
                // value.
                if ((v & 0x80000000) != 0)
                {
                    System.GC.KeepAlive(this);
                    return String.Empty;
                }

                uint part1 = (v >> 24);
                uint part2 = (v>>16) & 0xff;
                uint part3 = (v>>8) & 0xff;
                uint part_fix = (v) & 0xff;
                if (part_fix != 0)
                    part3 = (part3 << 8) | part_fix;

                String tmp = part1.ToString() + "." + part2.ToString() + "."
                    + part3.ToString();

                System.GC.KeepAlive(this);
                return tmp;
            }
        }

        /// <summary>
        /// IR lens description
        /// should be implemented by CameraInfo interface holder
        /// </summary>
        public virtual String IRLensDescription
        {
            get
            {
                // Computed once per instance; a null description from either source ends up as an
                // empty string.
                if (_lensDescription == null)
                {
                    IR_LENS_TYPE addonLensType;
                    string primaryLensDesc;
                    string addonLensDesc;
                    
                    IRImgISI irImg = _irImg;
                    if (irImg != null)
                    {
                        addonLensType = irImg.GetAddOnIRLensType();
                        primaryLensDesc = _irImg.GetPrimaryIRLensDescription();
                        addonLensDesc = _irImg.GetAddOnIRLensDescription();
                    }
                    else
                    {
                        addonLensType = _IRMovieObject.GetAddOnIRLensType();
                        primaryLensDesc =  _IRMovieObject.GetPrimaryIRLensDescription();
                        addonLensDesc = _IRMovieObject.GetAddOnIRLensDescription();
                    }

                    // The add-on description is used for the listed add-on types.
                    // NONE and other types fall back to the primary lens description.
                    switch (addonLensType)
                    {
                        case IR_LENS_TYPE.IR_LENS_TYPE_IR_MACROLENS:
                        case IR_LENS_TYPE.IR_LENS_TYPE_36MM_OPTO:
                        case IR_LENS_TYPE.IR_LENS_TYPE_GENERIC:
                            _lensDescription = addonLensDesc;
                            break;
                        case IR_LENS_TYPE.IR_LENS_TYPE_NONE:
                        default:
                            _lensDescription = primaryLensDesc;
                            break;
                    }

                    if (_lensDescription == null)
                        _lensDescription = String.Empty;
                }

                return _lensDescription;
            }

        }

        /// <summary>
        /// IR lens serial number 
        /// should be implemented by CameraInfo interface holder
        /// </summary>
        public virtual String IRLensSerialNumber
        {
            get
            {
                if (_lensSerial == null)
                {
                    IR_LENS_TYPE lensType;
                    string primaryLensSerial;
                    string addonLensSerial;
                    IRImgISI irImg = _irImg;
                    if (irImg != null)
                    {
                        lensType = irImg.GetAddOnIRLensType();
                        primaryLensSerial = _irImg.GetPrimaryIRLensSerialNumber();
                        addonLensSerial = _irImg.GetAddOnIRLensSerialNumber();
                    }
                    else
                    {
                        lensType = _IRMovieObject.GetAddOnIRLensType();
                        primaryLensSerial = _IRMovieObject.GetPrimaryIRLensSerialNumber();
                        addonLensSerial = _IRMovieObject.GetAddOnIRLensSerialNumber();
                    }

                    // The serial uses a different set of add-on types than IRLensDescription. The
                    // 24 mm opto, 36 mm opto and generic add-ons pick the add-on serial, while a
                    // macro lens falls back to the primary serial.
                    switch (lensType)
                    {
                        case IR_LENS_TYPE.IR_LENS_TYPE_24MM_OPTO:
                        case IR_LENS_TYPE.IR_LENS_TYPE_36MM_OPTO:
                        case IR_LENS_TYPE.IR_LENS_TYPE_GENERIC:
                            _lensSerial = addonLensSerial;
                            break;
                        default:
                            _lensSerial = primaryLensSerial;
                            break;
                    }
                    
                    if (_lensSerial == null)
                        _lensSerial = String.Empty;
                }

                return _lensSerial;
            }
        }

        /// <summary>
        /// IR lens enumerated type according to IR_LENS_TYPE enumeration
        /// should be implemented by CameraInfo interface holder
        /// </summary>
        public virtual IR_LENS_TYPE IRLensType
        {
            get
            {
                IR_LENS_TYPE primaryLens;
                IR_LENS_TYPE addonLens;
                IRImgISI irImg = _irImg;
                if (irImg != null)
                {
                    primaryLens = irImg.GetPrimaryIRLensType();
                    addonLens = _irImg.GetAddOnIRLensType();
                }
                else
                {
                    primaryLens = _IRMovieObject.GetPrimaryIRLensType();
                    addonLens = _IRMovieObject.GetAddOnIRLensType();
                }

                IR_LENS_TYPE retType;
                // Reports the add-on type only for the 36 mm opto and generic add-ons. With a
                // macro lens, a 24 mm opto add-on or none at all, the primary lens type is
                // returned.
                switch (addonLens)
                {
                    case IR_LENS_TYPE.IR_LENS_TYPE_36MM_OPTO:
                    case IR_LENS_TYPE.IR_LENS_TYPE_GENERIC:
                        retType = addonLens;
                        break;
                    default:
                        retType = primaryLens;
                        break;
                }
                  
                System.GC.KeepAlive(this);
                return retType;
            }
        }

        /// <summary>
        /// Reports camera family 
        /// </summary>
        public virtual IR_CAMERA_FAMILY IRCameraFamily
        {
            get
            {
                // Unlike the other properties, this checks the movie object first; with neither
                // source set it falls back to the ANSI family.
                IRMovieObjectISI irMo = _IRMovieObject;
                if (irMo != null)
                {
                    IR_CAMERA_FAMILY cameraFamily = irMo.IRCameraFamily;
                    System.GC.KeepAlive(this);

                    return cameraFamily;
                }

                IRImgISI irImg = _irImg;
                if (irImg != null)
                {
                    IR_CAMERA_FAMILY cameraFamily = irImg.IRCameraFamily;
                    System.GC.KeepAlive(this);

                    return cameraFamily;
                }

                System.GC.KeepAlive(this);
               
                return IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_ANSI;
            }
        }


        /// <summary>
        /// Reports camera screen size in pixels
        /// </summary>
        public virtual Size IRCameraScreenSize
        {
            get
            {
                // Size is width by height, so the portrait family is 240 wide and 320 tall; any
                // family not listed gives Size.Empty.
                switch (this.IRCameraFamily)
                {
                    case IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_ANSI:
                        Size csz1 = new Size(320, 240);
                        System.GC.KeepAlive(this);
                        return csz1;

                    case IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_B_G:
                    case IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_SUPERAXX:
                        Size csz2 = new Size(640, 480);
                        System.GC.KeepAlive(this);
                        return csz2;

                    case IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_PORTRAIT:
                        Size csz3 = new Size(240, 320);
                        System.GC.KeepAlive(this);
                        return csz3;

                    default:
                        System.GC.KeepAlive(this);
                        return Size.Empty;
                }
            }
        }

        /// <summary>
        /// Calibration date represented as DateTime object
        /// </summary>
        public virtual DateTime CalibrationDate
        {
            get
            {
                long ticksTemp;
                IRImgISI irImg = _irImg;
                if (irImg != null)
                {
                    ticksTemp = irImg.GetTIDeviceCalibrationDateInWindowsFormat();
                }
                else
                {
                    ticksTemp = _IRMovieObject.GetTIDeviceCalibrationDateInWindowsFormat();
                }

                // A negative tick count is replaced by the current UTC time, so the result then
                // differs between calls. Otherwise the value is used as DateTime ticks of 100 ns,
                // and a count above DateTime.MaxValue.Ticks makes the constructor throw
                // ArgumentOutOfRangeException.
                if (ticksTemp < 0)
                {
                    DateTime utcNow = DateTime.UtcNow;
                    System.GC.KeepAlive(this);

                    return utcNow;
                }

                DateTime ret = new DateTime(ticksTemp, DateTimeKind.Utc);
                System.GC.KeepAlive(this);

                return (ret);
            }
        }

        /// <summary>
        /// Gets calibration run number
        /// </summary>
        public virtual int CalibrationRun
        {
            get
            {
                IRImgISI irImg = _irImg;
                if (irImg != null)
                {
                    int tmp = irImg.GetTIDeviceCalibrationRun();
                    System.GC.KeepAlive(this);
                    return tmp;
                }

                int irMoCalRun = _IRMovieObject.GetTIDeviceCalibrationRun();
                System.GC.KeepAlive(this);
                return irMoCalRun;
            }
        }

        /// <summary>
        /// Returns the raw add-on type, without the add-on or primary choice that IRLensType makes.
        /// </summary>
        public virtual IR_LENS_TYPE AddOnIRLensType
        {
            get
            {
                IRImgISI irImg = _irImg;
                if (irImg != null)
                {
                    IR_LENS_TYPE tmp = irImg.GetAddOnIRLensType();
                    System.GC.KeepAlive(this);
                    return tmp;
                }

                IR_LENS_TYPE movieLens = _IRMovieObject.GetAddOnIRLensType();                
                System.GC.KeepAlive(this);
                return movieLens;
            }
        }

        /// <summary>
        /// Unlike IRLensDescription, this returns the add-on text whatever the lens type is, with
        /// null turned into an empty string and no caching.
        /// </summary>
        public virtual String AddOnIRLensDescription
        {
            get
            {
                string tmp;

                IRImgISI irImg = _irImg;
                if (irImg != null)
                {
                    tmp = irImg.GetAddOnIRLensDescription();
                }
                else
                {
                    tmp = _IRMovieObject.GetAddOnIRLensDescription();                    
                }

                string addOnDesc = (tmp == null) ? String.Empty : tmp;
                System.GC.KeepAlive(this);
                return addOnDesc;
            }
        }

        /// <summary>
        /// Returns the raw add-on serial, with null turned into an empty string; it is not cached
        /// and does not depend on the lens type.
        /// </summary>
        public virtual String AddOnIRLensSerialNumber
        {
            get
            {
                string tmp;
                IRImgISI irImg = _irImg;
                if (irImg != null)
                {
                    tmp = irImg.GetAddOnIRLensSerialNumber();
                }
                else
                {
                    tmp = _IRMovieObject.GetAddOnIRLensSerialNumber();
                }

                string addOnSerial = (tmp == null) ? String.Empty : tmp;
                System.GC.KeepAlive(this);
                return addOnSerial;
            }
        }

        #endregion
    }
}
