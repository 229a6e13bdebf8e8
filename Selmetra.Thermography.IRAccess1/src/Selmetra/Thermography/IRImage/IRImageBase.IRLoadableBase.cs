/*
 * Gives loadable IR image types shared access to the native IS2Loader held in _loader, plus
 * validators for emissivity, background temperature and transmission coefficient that wrap
 * TempHelpers. The segment accessors, from GetFwcsData to GetVideoIRFrameData, all run one
 * sequence: confirm a loader is held, reject the two unknown segment types, find the first segment
 * of the requested type, and ask the loader for a typed view of that segment index. Each returns
 * null when any of the first three steps fails. IRImageBase_WithProperties builds on this, for
 * example by caching the meter segment it obtains through GetFwcsData. Disposal goes through the
 * public Dispose, which calls the virtual Dispose(true); derived overrides release their own
 * handles and chain back here, where the loader handle is released.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRAccess;


namespace Selmetra.Thermography.IRImage
{
    /// <summary>
    /// Base for loadable IR files. It owns the native IS2Loader through a LoaderHandle, which is
    /// released on Dispose(true).
    /// </summary>
    internal abstract partial class IRLoadableBase : System.IDisposable
    {
        #region Constructor Destructor etc
        /// <summary>
        /// The segment accessors test Get for null before calling through op_MemberSelection,
        /// whereas GetIRCameraFamily and GetImageDataGuid use the loader without that test.
        /// </summary>
        protected readonly SmartHandles.LoaderHandle _loader;
        #endregion


        #region Properties

        // ContainsEmbeddedControlImage
        public abstract bool ContainsEmbeddedControlImage();

        // ContainsEmbeddedControlMovie
        public abstract bool ContainsEmbeddedControlMovie();
        
        // GetIRCameraFamily
        public virtual IR_CAMERA_FAMILY GetIRCameraFamily() {

            // Throws NullReferenceException when no loader is held, because the handle returns
            // null without checking.
            IR_CAMERA_FAMILY family = (IR_CAMERA_FAMILY)_loader.op_MemberSelection().GetDetectedTIDeviceFamily();
            // KeepAlive keeps this instance reachable until the loader call has returned, so it
            // cannot be collected while its handle is still in use; the same call comes before the
            // return in most methods below.
            GC.KeepAlive(this);
            return family;
        }
        #endregion


        #region Public Methods

        // GetLoader - get the native C++ loader instance refererence
        public IS2Loader GetLoader() {
            
            // Returns whatever the handle holds, including null when no loader is held; the handle
            // keeps ownership and Dispose(true) releases it, so callers should not use the
            // reference after this object is disposed.
            IS2Loader loader = _loader.Get();
            GC.KeepAlive(this);
            return loader;
        }


        // GetImageDataGuid
        public Guid GetImageDataGuid() {
            
            // This path has no null check either, so a missing loader throws at GetImageDataGuid.
            IS2Loader loader = _loader.Get();
            // KeepAlive appears both before and after the loader call, keeping this instance
            // reachable across the whole method.
            GC.KeepAlive(this);
            
            // Nothing is cached here, so each call asks the loader for the GUID again.
            Guid imagedataGuid = loader.GetImageDataGuid();
            GC.KeepAlive(this);
            return imagedataGuid;
        }


        // GetFwcsData
        public IFWCSData GetFwcsData(SegmentType dataSegmentType, IFWCSData unused) {
           
            IFWCSData data;
            
            // Without a loader the result is null, not an exception. The same guard pattern
            // repeats in each segment accessor below.
            if (_loader.Get() != null) {
                // Unknown segment types are rejected before searching, so they never reach the
                // loader.
                switch (dataSegmentType) {
                    case SegmentType.SUBTYPE_UNKNOWN:
                    case SegmentType.TYPE_UNKNOWN:
                        GC.KeepAlive(this);
                        return null;
                }
                
                // Only the first segment of the given type is used. A negative index means the
                // file has none, and the accessor then returns null.
                int segmentIndex = _loader.op_MemberSelection().FindFirstSegmentOfType(dataSegmentType);
              
                // For example, MeterData passes SEGMENT_METER_INSTR_9_6: if the first such segment
                // sits at index 2, the loader's data for segment 2 is returned, and if the search
                // gives -1 the result is null.
                if (segmentIndex < 0) {
                    data = null;
                }
                else {
                   
                    // The unused argument is passed through unchanged to the loader.
                    data = _loader.op_MemberSelection().GetFwcsData(segmentIndex, unused);
                }
                
                GC.KeepAlive(this);
                return data;
            }
           
            GC.KeepAlive(this);
            return null;
        }


        // IsValidEmissivity
        public virtual bool IsValidEmissivity(bool throwOnError, double emissivity) {
            
            // The narrowing to float can round the value before validation.
            return IsValidEmissivity(throwOnError, (float)emissivity);
        }


        // IsValidEmissivity
        public virtual bool IsValidEmissivity(bool throwOnError, float emissivity) {

            // The accepted range is decided by TempHelpers.IsValidEmissivity; this method adds
            // only the optional exception, and the double overload ends here after narrowing.
            bool result = TempHelpers.IsValidEmissivity(emissivity);
            // When throwOnError is false, an invalid value is reported only through the return
            // value.
            if (false == result && throwOnError) {
                // The one-argument ArgumentException constructor sets the message, so "emissivity"
                // appears as Message rather than ParamName; the other validators in this class
                // build their exceptions the same way.
                throw new ArgumentException("emissivity");
            }

            GC.KeepAlive(this);
            return result;
        }
        
        
        // GetNormalizedEmissivityValue
        public virtual float GetNormalizedEmissivityValue(bool throwOnError, float emissivity) {

            // NormalizeEmissivity takes its value by ref, so this local copy is what gets
            // rewritten and later returned.
            float val = emissivity;

            // A non-zero return from NormalizeEmissivity means failure. Without throwOnError the
            // result is then 0f, which callers must treat as invalid.
            if (0 != TempHelpers.NormalizeEmissivity(ref val)) {
                if (true == throwOnError) {
                    throw new ArgumentException("emissivity");
                }

                GC.KeepAlive(this);
                return 0f;
            }

            // val holds the normalised emissivity written back by NormalizeEmissivity.
            return val;
        }
        
        
        // IsValidBgTempC
        public virtual bool IsValidBgTempC(bool throwOnError, float bgTempC, float minDisplayTempC, float maxDisplayTempC) {

            // Validity needs both conditions: for example bgTempC 50 with maxDisplayTempC 40 fails
            // even when IsValidTempC accepts 50, while bgTempC 40 with the same limit passes if
            // IsValidTempC accepts it, since the bound is inclusive.
            bool isValidTempC = TempHelpers.IsValidTempC(bgTempC);
            // Only the upper bound maxDisplayTempC is checked. minDisplayTempC is accepted but not
            // compared.
            bool isValid = isValidTempC && (bgTempC <= maxDisplayTempC);
            
            if (!isValid && throwOnError) {
                throw new ArgumentException("bgTempC");
            }

            GC.KeepAlive(this);
            return isValid;
        }


        // IsValidTransmissionCorrectionCoeff
        public virtual bool IsValidTransmissionCorrectionCoeff(bool throwOnError, float transmissionCoeff) {

            // Despite its name, err is true when the coefficient is valid, and that value is
            // returned unchanged, so true means valid, as in the other validators.
            bool err = TempHelpers.IsValidTransmissionCorrectionCoefficient(transmissionCoeff);
            if (false == err && true == throwOnError) {
                throw new ArgumentException("transmissionCoeff");
            }

            GC.KeepAlive(this);
            return err;
        }


        // NoOperation
        public void NoOperation() {}

        #endregion // Public Methods


        #region IDisposable Members
        
        // Disposal helper
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
            // Only explicit disposal releases the loader. Finalization does nothing here.
            if (A_0) {
                ((IDisposable)_loader).Dispose();
            }
        }

        
        // Dispose
        public void Dispose() {

            // Dispose(true) runs the overrides, so derived classes release their own handles too.
            Dispose(true);
            // SuppressFinalize tells the runtime not to finalize this object, so an instance whose
            // handles were released here is not also finalized.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
        
        
        #region Public Generic Methods
        
        // GetPaletteData2
        public IPaletteDataContainer GetPaletteData2(SegmentType dataSegmentType, IPaletteDataContainer unused) {

            IPaletteDataContainer container;

            // Same guard sequence as GetFwcsData; only the final loader call differs.
            if (_loader.Get() != null) {

                switch (dataSegmentType) {
                    case SegmentType.SUBTYPE_UNKNOWN:
                    case SegmentType.TYPE_UNKNOWN:
                        GC.KeepAlive(this);
                        return null;
                }
                
                // No segment index is cached in this class, so every call repeats the search;
                // caching is left to callers such as the MeterData property.
                int segmentIndex = _loader.op_MemberSelection().FindFirstSegmentOfType(dataSegmentType);
                
                if (segmentIndex < 0) {
                    container = null;
                }
                else {
                    
                    container = _loader.op_MemberSelection().GetPaletteDataContainer(segmentIndex, unused);
                }
                GC.KeepAlive(this);
                return container;
            }

            GC.KeepAlive(this);
            return null;
        }


        // GetVLData
        public IVLData GetVLData(SegmentType dataSegmentType, IVLData unused) {
            
            IVLData data;
            
            // Visible-light data follows the same pattern: a file with no segment of the requested
            // type yields null rather than an exception.
            if (_loader.Get() != null) {

                switch (dataSegmentType) {
                case SegmentType.SUBTYPE_UNKNOWN:
                case SegmentType.TYPE_UNKNOWN:
                        GC.KeepAlive(this);
                        return null;
                }
                
                int segmentIndex = _loader.op_MemberSelection().FindFirstSegmentOfType(dataSegmentType);
                
                if (segmentIndex < 0) {
                    data = null;
                }
                else {
                    data = _loader.op_MemberSelection().GetVLData(segmentIndex, unused);
                }
       
                GC.KeepAlive(this);
                return data;
            }
            GC.KeepAlive(this);
            return null;
        }


        // GetCalibratedMeasurementPoint
        public ICalibratedMeasurementPoint GetCalibratedMeasurementPoint(SegmentType dataSegmentType, ICalibratedMeasurementPoint unused) {
            
            ICalibratedMeasurementPoint point;
            
            // This accessor and the backup one below differ only in the loader call they end with;
            // both pass the index of the first matching segment.
            if (_loader.Get() != null) {
                
                switch (dataSegmentType) {
                case SegmentType.SUBTYPE_UNKNOWN:
                case SegmentType.TYPE_UNKNOWN:
                    GC.KeepAlive(this);
                    return null;
                }
                
                int segmentIndex = _loader.op_MemberSelection().FindFirstSegmentOfType(dataSegmentType);
                
                if (segmentIndex < 0) {
                    point = null;
                }
                else {
                    point = _loader.op_MemberSelection().GetCalibratedMeasurementPoint(segmentIndex, unused);
                }
                GC.KeepAlive(this);
                return point;
            }
            GC.KeepAlive(this);
            return null;
        }


        // GetCalibratedMeasurementPointBackup
        public ICalibratedMeasurementPointBackup GetCalibratedMeasurementPointBackup(SegmentType dataSegmentType, ICalibratedMeasurementPointBackup unused) {

            ICalibratedMeasurementPointBackup backup;
            
            if (_loader.Get() != null) {
                
                switch (dataSegmentType) {
                case SegmentType.SUBTYPE_UNKNOWN:
                case SegmentType.TYPE_UNKNOWN:
                    GC.KeepAlive(this);
                    return null;
                }
                
                int segmentIndex = _loader.op_MemberSelection().FindFirstSegmentOfType(dataSegmentType);
                
                if (segmentIndex < 0) {
                    backup = null;
                }
                else {
                    backup = _loader.op_MemberSelection().GetCalibratedMeasurementPointBackup(segmentIndex, unused);
                }
                GC.KeepAlive(this);
                return backup;
            }

            GC.KeepAlive(this);
            return null;
        }


        // GetIRSensorData
        public IIRSensorData2 GetIRSensorData(SegmentType dataSegmentType, IIRSensorData2 unused) {

            IIRSensorData2 data;
            
            // The result is the loader's GetIRSensorData2 object, typed as IIRSensorData2, for the
            // first segment of the requested type.
            if (_loader.Get() != null) {
                
                switch (dataSegmentType) {
                case SegmentType.SUBTYPE_UNKNOWN:
                case SegmentType.TYPE_UNKNOWN:
                    GC.KeepAlive(this);
                    return null;
                }
                
                int segmentIndex = _loader.op_MemberSelection().FindFirstSegmentOfType(dataSegmentType);
                
                if (segmentIndex < 0) {
                    data = null;
                }
                else {
                    data = _loader.op_MemberSelection().GetIRSensorData2(segmentIndex, unused);
                }
                GC.KeepAlive(this);
                return data;
            }
            GC.KeepAlive(this);
            return null;
        }


        // GetNemesisCalData
        public INemesisCalDataExtension GetNemesisCalData(SegmentType dataSegmentType, INemesisCalDataExtension unused) {
            
            INemesisCalDataExtension extension;
            
            // Same sequence; the result is the loader's GetNemesisCalDataExtension object for the
            // first matching segment, or null.
            if (_loader.Get() != null) {
                
                switch (dataSegmentType) {
                case SegmentType.SUBTYPE_UNKNOWN:
                case SegmentType.TYPE_UNKNOWN:
                    GC.KeepAlive(this);
                    return null;
                }
                
                int segmentIndex = _loader.op_MemberSelection().FindFirstSegmentOfType(dataSegmentType);
                
                if (segmentIndex < 0) {
                    extension = null;
                }
                else {
                    extension = _loader.op_MemberSelection().GetNemesisCalDataExtension(segmentIndex, unused);
                }
                
                GC.KeepAlive(this);
                return extension;
            }
            GC.KeepAlive(this);
            return null;
        }


        // GetVideoData
        public IVideoData GetVideoData(SegmentType dataSegmentType, IVideoData unused) {

            IVideoData data;

            // The two video accessors share this pattern; a file with several segments of one type
            // is read only through the first, since FindFirstSegmentOfType is the only search
            // used.
            if (_loader.Get() != null) {
                switch (dataSegmentType) {
                    case SegmentType.SUBTYPE_UNKNOWN:
                    case SegmentType.TYPE_UNKNOWN:
                        GC.KeepAlive(this);
                        return null;
                }
                
                int segmentIndex = _loader.op_MemberSelection().FindFirstSegmentOfType(dataSegmentType);
                
                if (segmentIndex < 0) {
                    data = null;
                }
                else {
                    data = _loader.op_MemberSelection().GetVideoData(segmentIndex, unused);
                }
                GC.KeepAlive(this);
                return data;
            }
            GC.KeepAlive(this);
            return null;
        }


        // GetVideoIRFrameData
        public IVideoIRFrameData GetVideoIRFrameData(SegmentType dataSegmentType, IVideoIRFrameData unused) {

            IVideoIRFrameData frameData;

            if (_loader.Get() != null) {
                switch (dataSegmentType) {
                    case SegmentType.SUBTYPE_UNKNOWN:
                    case SegmentType.TYPE_UNKNOWN:
                        GC.KeepAlive(this);
                        return null;
                }
                
                int segmentIndex = _loader.op_MemberSelection().FindFirstSegmentOfType(dataSegmentType);
                
                if (segmentIndex < 0) {
                    frameData = null;
                }
                else {
                    // This method takes no frame index, so it selects no frame itself; it returns
                    // the loader's frame-data object for the first matching segment.
                    frameData = _loader.op_MemberSelection().GetVideoIRFrameData(segmentIndex, unused);
                }
                GC.KeepAlive(this);
                return frameData;
            }

            GC.KeepAlive(this);
            return null;
        }
        #endregion
    };
}
