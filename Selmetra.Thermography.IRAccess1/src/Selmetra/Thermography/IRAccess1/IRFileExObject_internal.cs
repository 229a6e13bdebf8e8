/*
 * Opens one infrared image or movie file, wraps it in an object specific to its camera family, and
 * can later save it back through the same loader. Load checks its arguments and picks the IS2
 * (still image) or IS3 (movie) route from the file extension. LoadPrivate_IS2_2 or
 * LoadPrivate_IS3_2 then stores the loader, the file name fields and the resulting object. That
 * object, _irObject, is the shared state that gates the rest: the LoadPrivate methods refuse a
 * second load once it is set, and Save, IsReadOnly, IsOnReadOnlyMedia and OpenFlags throw until it
 * is. Saving runs the loader call between the object's PrepareForSave and DoAfterSaveProcessing
 * hooks and turns loader error codes into exceptions.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;

using SmartHandles;

using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IS2;

namespace Selmetra.Thermography.IRAccess1
{
    [Guid("5BFF9ACD-EEBF-44CE-BA5E-68E693BD13AD")]
    public partial class IRFileExObject_internal : IRFileEx
    {
        /// <summary>
        /// Bit used as the whole flag set by the three-argument Load overload.
        /// </summary>
        private const uint          IR_OPEN_FLAG_LOAD_READ_ONLY = 2;
        /// <summary>
        /// The LoadPrivate methods reject any flag set containing this bit with an
        /// ArgumentException. For example, flags 10 (2 | 8) are refused, while flags 2 pass.
        /// </summary>
        private const uint          IR_OPEN_FLAG_CRITIQUE       = 8;

        /// <summary>
        /// Written by the LoadPrivate methods before the file is opened, so a load that later
        /// throws or returns null still leaves the new value here.
        /// </summary>
        private uint                _openFlags      = 0;
        /// <summary>
        /// Comes from the loaded image or movie object, or from another instance in
        /// LoadFromRAMFile. SaveAs_Internal, IsReadOnly and IsOnReadOnlyMedia read it, so it must
        /// be set before any of them run.
        /// </summary>
        private IS2Loader           _loader         = null;
        /// <summary>
        /// A non-null value marks this instance as loaded. It is assigned only after the
        /// family-specific object is built, so a failed load leaves it null.
        /// </summary>
        private IRLoadable          _irObject       = null;
        /// <summary>
        /// These three name fields are all derived from the loader's full path with System.IO.Path,
        /// and they stay null until a load or a save under a new name fills them.
        /// </summary>
        private string              _fileName       = null;
        private string              _nameWithoutExtension   = null;
        private string              _fullPath       = null;
        
        #region CONSTRUCTORS/DESTRUCTOR
        /// <summary>
        /// Leaves every field at its default, so the instance has no loader or object until one of
        /// the Load methods or LoadFromRAMFile succeeds.
        /// </summary>
        public IRFileExObject_internal()
        {
        	
        }
        #endregion

        #region Public IRFileEx Properties
        /// <summary>
        /// Returns null before a successful load, because nothing checks the load state here.
        /// </summary>
        public virtual string Name
        {
            get { return _fileName; }
        }
        
        public virtual string NameWithoutExtension
        {
            get { return _nameWithoutExtension; }
        }
        
        public virtual string FullPath
        {
            get { return _fullPath; }
        }
        
        /// <summary>
        /// Returns null until a load succeeds, and also after an IS2 load whose loader reported a
        /// non-static file type.
        /// </summary>
        public virtual IRLoadable LoadedObject
        {
            get { return _irObject; }
        }

        #endregion
        
        #region Public IRFileEx Method
        /// <summary>
        /// The Int32 flags are cast to uint without a range check. For example, -1 becomes
        /// 0xFFFFFFFF, which has the 8 bit set, so LoadPrivate rejects it. The file type found by
        /// the loader is written to a local and then dropped.
        /// </summary>
        public virtual IRLoadable Load(string fileName, Int32 openFlags,
                                  IIRBitmapGenerationSettings bmpGenerationSettings,
                                  IDebuggingLogger log, bool showProgressBar)
        {
            ImageTypes  fileType    = ImageTypes.IR_IMAGE_TYPE_UNKNOWN;
             
            return LoadPrivate(fileName, (uint)openFlags, bmpGenerationSettings,
                               false, ref fileType,
                               log, showProgressBar);
        }

        /// <summary>
        /// Uses fixed read-only open flags and InitialLibraryReleaseSettings. The other overload
        /// falls back to DefaultMediumQualityMediumSpeedSettings only when it is given null
        /// settings.
        /// </summary>
        public virtual IRLoadable Load([In] String fileName, IDebuggingLogger log, bool showProgressBar)
        {
            ImageTypes fileType = ImageTypes.IR_IMAGE_TYPE_UNKNOWN;
            
            // LoadPrivate checks all parameters, including open flags (minor operation
            // since openFlags is really readUnBuffered for backwards compatibility)
            IRLoadable retVal =  LoadPrivate(fileName, IR_OPEN_FLAG_LOAD_READ_ONLY,
                                            IRBitmapGenerationSettings.InitialLibraryReleaseSettings, 
                                             false, ref fileType,
                                             log, showProgressBar);
            // Keeps this instance reachable until the load has returned.
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// The load check runs here before delegating. It is repeated in SaveAs_Internal, so
        /// callers of SaveAs get the same exception.
        /// </summary>
        public virtual void Save(IDebuggingLogger log, bool showProgressBar)
        {
        	if (null == _irObject)
        	{
        		throw new InvalidOperationException("Invalid IRFileExObject_internal state: IR image has not yet been loaded");
        	}
        	
            // A null name makes SaveAs_Internal skip the update of the name and path fields after
            // a successful save.
            this.SaveAs(null, log, showProgressBar);
        }

        /// <summary>
        /// Delegates to SaveAs_Internal; the log argument is not passed on.
        /// </summary>
        public virtual void SaveAs(String fileName, IDebuggingLogger log /* null OK */,
                                   bool showProgressBar)
        {
           SaveAs_Internal(fileName, showProgressBar);
        }
        #endregion
     
        
        #region Public IRFileExObject Methods
        /// <summary>
        /// Takes over the state of the instance behind existingFile.File: its open flags, its
        /// loaded object and its loader. Unlike the LoadPrivate methods, it does not check whether
        /// this instance already holds an object, so any earlier one is replaced. The name fields
        /// are only overwritten when the loader reports a non-empty path; otherwise they keep their
        /// previous values.
        /// </summary>
        public virtual IRLoadable LoadFromRAMFile(IRLoadable existingFile, bool showProgressBar)
        {
        	using (IRFileBaseHandle fileHandle = new IRFileBaseHandle(existingFile.File))
            {
                // The handle's object is cast with as, and its fields are read directly below.
                IRFileExObject_internal   ramFile   =  fileHandle.Get() as IRFileExObject_internal;
                
                _openFlags              = ramFile._openFlags;
                _irObject               = ramFile._irObject;
                
                IS2Loader   loader  = ramFile._loader;
                
                _loader         = loader;
                
                String      filePath    = loader.GetFullFilePath();
                if (!String.IsNullOrEmpty(filePath))
                {
                    _fullPath               = filePath;
                    _fileName               = Path.GetFileName(filePath);
                    _nameWithoutExtension   = Path.GetFileNameWithoutExtension(_fullPath);
                }
                // release() is called on the handle before the using block disposes it.
                fileHandle.release();
                
                GC.KeepAlive(this);
                return _irObject;
            }
        }
        
        
        /// <summary>
        /// Builds on the loaded object and _loader; both are set by a successful load.
        /// </summary>
        internal virtual void SaveAs_Internal(String  fileName, bool showProgressBar)
        {
        	if (null == _irObject)
        	{
        		throw new InvalidOperationException("Invalid IRFileExObject_internal state: IR image has not yet been loaded");
        	}

            // The loader sets these three flags through ref parameters. They only decide which
            // exception is raised when it returns a non-zero error code.
            bool    destination_was_media_full       = false;
            bool    destination_was_file_read_only   = false;
            bool    destination_was_media_read_only  = false;
            
            try
            {
                // The object's pre-save hook runs before the loader writes. The finally block runs
                // the matching post-save hook even when the save throws.
                PrepareForSave(true);
                
                // save to file
                int loaderErrCode = _loader.Save(fileName, ref destination_was_media_full, ref destination_was_file_read_only,
                                                 ref destination_was_media_read_only);
                
                // The flags are tested in this order: media full, then read-only media, then
                // read-only file. If no flag is set, the code falls back to a generic IO exception
                // carrying the raw loader error code.
                if (0 != loaderErrCode)
                {
                    if (destination_was_media_full)
                    {
                        LossOfIRFileException.Throw(loaderErrCode);
                    }

                    if (destination_was_media_read_only)
                    {
                        ReadOnlyException.ThrowReadOnlyMedia(null);
                    }

                    if (destination_was_file_read_only)
                    {
                        ReadOnlyException.ThrowReadOnlyFile(null);
                    }
                    
                    IRAccessLibException.ThrowIOException(null, loaderErrCode);
                }

                // After a successful save under a new name, the fields are refreshed from the
                // loader's full path rather than from the fileName argument, so they hold whatever
                // path the loader resolved.
                if (!String.IsNullOrEmpty(fileName))
                {
                    // need to update filename, path, name without extension
                    String  filePath    = _loader.GetFullFilePath();
                    
                    _fullPath               = filePath;
                    _fileName               = Path.GetFileName(filePath);
                    _nameWithoutExtension   = Path.GetFileNameWithoutExtension(_fullPath);
                }
            }
            finally
            {
                DoAfterSaveProcessing();
            }
        }

        // This method is not implemented
        public virtual bool ImportIRBFile(string sourceFileName, ref string destinationFileName,
                                          IDebuggingLogger log, bool showProgressBar)
        {
            return false;
        }
        
        /// <summary>
        /// Starts from true, so a file loaded from CD-ROM reports read-only without asking the
        /// loader about the file attribute.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get 
            {
                bool    retVal  = true;
                
                ThrowIfIRImageIsNotLoaded();
                
                if (_loader.IsLoadedFromCDROM())
                {
                    GC.KeepAlive(this);
                    return retVal;
                }
                
                // The loader writes the attribute into retVal through the ref parameter. A
                // non-zero error code turns into an IO exception that names the stored full path.
                int     error    =  _loader.GetReadOnlyAttribute(ref retVal);
                
                if (0 != error)
                {
                    IRAccessLibException.ThrowIOException(_fullPath, error);
                }
                
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>
        /// Answers only from the loader's CD-ROM check; the file attribute is not read.
        /// </summary>
        public virtual bool IsOnReadOnlyMedia
        {
            get 
            {
                ThrowIfIRImageIsNotLoaded();

                bool    retVal  = _loader.IsLoadedFromCDROM();
                
                GC.KeepAlive(this);
                return retVal;
            }
        }
        
        /// <summary>
        /// Throws before a load even though _openFlags may already hold the flags of a load attempt
        /// that failed.
        /// </summary>
        public virtual Int32 OpenFlags
        {
            get
            {
                ThrowIfIRImageIsNotLoaded();
                
                return (Int32)_openFlags;
            }
        }
        
        /// <summary>
        /// Returns the raw field without the load check, so it gives 0 before any load attempt and
        /// the attempted flags after a failed one.
        /// </summary>
        internal uint    GetOpenFlagsInternal() { return _openFlags; }
        #endregion

        #region IRAccess Helper Methods
        /// <summary>
        /// The checks run in order and the first segment type found wins: a radiometric movie
        /// segment means a movie, a radiometric image or isothermal one means a still image, and
        /// otherwise the type is unknown.
        /// </summary>
        internal virtual ImageTypes AssessFileContents(IS2Loader loader)
        {
            ImageTypes  fileType    = ImageTypes.IR_IMAGE_TYPE_UNKNOWN;
            
            // FindFirstSegmentOfType returns a non-negative index when a segment of that type
            // exists. Because the radiometric image check runs first, a file holding both a
            // radiometric image segment and a radiometric movie segment is reported as static.
            if (0 <= loader.FindFirstSegmentOfType(SegmentType.RADIOMETRICIMAGE))
            {
                fileType = ImageTypes.IR_IMAGE_TYPE_STATIC;
            }
            // radiometric movie?
            else if (0 <= loader.FindFirstSegmentOfType(SegmentType.FRLRADIOMETRICMOVIE))
            {
                fileType = ImageTypes.IR_IMAGE_TYPE_MOVIE;
            }
            //isothermal images
            else if (0 <= loader.FindFirstSegmentOfType(SegmentType.ISOTHERMALHIGH))
            {
                fileType = ImageTypes.IR_IMAGE_TYPE_STATIC;
            }
            else if (0 <= loader.FindFirstSegmentOfType(SegmentType.ISOTHERMALMEDIUM))
            {
                fileType = ImageTypes.IR_IMAGE_TYPE_STATIC;
            }
            else if (0 <= loader.FindFirstSegmentOfType(SegmentType.ISOTHERMALLOW))
            {
                fileType = ImageTypes.IR_IMAGE_TYPE_STATIC;
            }
            else if (0 <= loader.FindFirstSegmentOfType(SegmentType.ISOTHERMALBILEVELHIGH))
            {
                fileType = ImageTypes.IR_IMAGE_TYPE_STATIC;
            }
            else if (0 <= loader.FindFirstSegmentOfType(SegmentType.ISOTHERMALBILEVELLOW))
            {
                fileType = ImageTypes.IR_IMAGE_TYPE_STATIC;
            }
            
            GC.KeepAlive(this);
            return fileType;
        }
        
        //    MethodName:       LoadPrivate
        //
        //    Description:      This method loads an IS2 or IS3 file and initializes
        //                      IRFileExObject_internal member variables.
        //                      It checks the file type and calls either the "IS2_2" or "IS3_2" kind of load.
        //
        //    Return Value:     The IRLoadable pointer to IRFileExObject_internal member variable.
        private IRLoadable LoadPrivate(String fileName, uint openFlags,
                                       IIRBitmapGenerationSettings bmpGenerationSettings,
                                       bool irCameraBehaviorMode, ref ImageTypes fileType,
                                       IDebuggingLogger log, bool showProgressBar)
        {
            // The ref result is reset first, so callers see UNKNOWN whenever the method throws
            // before a loader has set it.
            fileType = ImageTypes.IR_IMAGE_TYPE_UNKNOWN; 
            
            // One load per instance: a second call throws, and the first object stays in place.
            if (null != _irObject)
            {
                throw new InvalidOperationException("IR image has already been loaded. Use another instance of IRFileExObject_internal if you want to load another IR image file.");
            }
            
            if (String.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentException("Null/Empty IR file name", "fileName");
            }
            
            if ((openFlags & IR_OPEN_FLAG_CRITIQUE) != 0)
            {
                throw new System.ArgumentException("Interactive open mode is reserved for future use");
            }
            
            // Stored before the extension is examined, so an unrecognised extension still changes
            // the stored flags even though null is returned.
            _openFlags  = openFlags;
            
            // The extension is lower-cased here as well as compared without case, so ".IS2" and
            // ".is2" both select the image route.
            string  extension   = Path.GetExtension(fileName).ToLower();
            bool    loadingIS2  =  (String.Compare(extension, ".is2", StringComparison.InvariantCultureIgnoreCase) == 0);
            bool    loadingIS3  =  (String.Compare(extension, ".is3", StringComparison.InvariantCultureIgnoreCase) == 0);
            
            // deal with reconstructed CMR11 image that has version and Romulus model codes appended to the filename extension
            if (!(loadingIS2 || loadingIS3) && (extension.Length >= 2))
            {
                // This compares just two characters, starting at index 2 of each string, which is
                // the "s2" or "s3" part. For example, ".is2r5" yields "s2" at that position and is
                // loaded as IS2. The character right after the dot is not compared.
                loadingIS2    =  (String.Compare(extension, 2, ".is2", 2, 2, StringComparison.InvariantCultureIgnoreCase) == 0);
                loadingIS3    =  (String.Compare(extension, 2, ".is3", 2, 2, StringComparison.InvariantCultureIgnoreCase) == 0);
                
                if (!(loadingIS2 || loadingIS3))
                {
                    loadingIS2    =  (String.Compare(extension, ".is2", StringComparison.OrdinalIgnoreCase) == 0);
                    loadingIS3    =  (String.Compare(extension, ".is3", StringComparison.OrdinalIgnoreCase) == 0);
                }
            }
            
            // Null settings fall back to the medium quality, medium speed defaults; any other
            // settings are passed on unchanged.
            if (null == bmpGenerationSettings)
            {
                bmpGenerationSettings   = IRBitmapGenerationSettings.DefaultMediumQualityMediumSpeedSettings;
            }

            int     error   = 0;
            
            //  open file
            if (loadingIS2)
            {
                // load image from file
                IRImageBase image   =  IRImageBase.LoadFromFile(fileName,
                                                                openFlags, ref fileType, ref error);
                
                // Both a non-null image and a zero error code are needed to go on.
                // LoadPrivate_IS2_2 only builds an object when the loader reports a static file
                // type, so a .is2 file reported as a movie makes Load return null without
                // throwing.
                if ((null != image) && (0 == error))
                {
                	GC.KeepAlive(this);
                    return LoadPrivate_IS2_2(image, openFlags, bmpGenerationSettings,
                                             irCameraBehaviorMode, ref fileType,
                                             log, showProgressBar);
                }
                // The error code is printed in decimal and then as eight hex digits. For example,
                // error 5 appears as "5[0x00000005]".
                throw new IRAccessLibException(String.Format("IR file loader experienced error ({0}[0x{0:X8}]) while loading the file {1}", error, IRAccessLibException.DecorateFileName(fileName)));
            }
            else if (loadingIS3)
            {
                // load image from file
                IRMovieObjectBase   image   =  IRMovieObjectBase.LoadFromFile(fileName,
                                                                              openFlags, ref fileType, ref error);
                
                // Same rule as the IS2 branch. LoadPrivate_IS3_2 returns null unless the loader
                // reported a movie type.
                if ((null != image) && (0 == error))
                {
                	GC.KeepAlive(this);
                    return LoadPrivate_IS3_2(image, openFlags, bmpGenerationSettings,
                                             irCameraBehaviorMode, ref fileType,
                                             log, showProgressBar);
                }
                
                throw new IRAccessLibException(String.Format("IR file loader experienced error ({0}[0x{0:X8}]) while loading the file {1}", error, IRAccessLibException.DecorateFileName(fileName)));
            }

            // Reached only when the extension matches neither IS2 nor IS3; no exception is thrown
            // here.
            return null;
        }
        
        //    MethodName:       LoadPrivate_IS2_IS3
        //
        //    Description:      This method loads an IS2 image or IS3 movie from an open loader
        //                      and disposes the loader afterwards.
        //
        //    Return Value:     The reference to a IRLoadable object.
        private IRLoadable LoadPrivate_IS2_IS3(LoaderHandle loader,
                                               uint openFlags,
                                               IIRBitmapGenerationSettings bmpGenerationSettings,
                                               bool irCameraBehaviorMode, ref ImageTypes fileType,
                                               IDebuggingLogger log, bool showProgressBar)
        {
            // The checks sit inside the try block so that the incoming loader handle is disposed
            // even when one of them throws.
            try
            {
                if (null != _irObject)
                {
                    throw new InvalidOperationException("IR image has already been loaded. Use another instance of IRFileExObject_internal if you want to load another IR image file.");
                }
                
                if (null == loader.Get())
                {
                    throw new System.ArgumentException("Null IS2 loader", "loader");
                }
                
                if ((openFlags & IR_OPEN_FLAG_CRITIQUE) != 0)
                {
                    throw new System.ArgumentException("Interactive open mode is reserved for future use");
                }
                
                _openFlags  = openFlags;
                
                int     error   = 0;
                
                if (null == bmpGenerationSettings)
                {
                    bmpGenerationSettings   = IRBitmapGenerationSettings.DefaultMediumQualityMediumSpeedSettings;
                }
                
                // The caller's fileType decides the route. Only MOVIE takes the movie path, and
                // every other value, UNKNOWN included, is loaded as a still image.
                if (ImageTypes.IR_IMAGE_TYPE_MOVIE == fileType)
                {
                    // A separate LoaderHandle built from the incoming one is handed to
                    // LoadFromRAM, because the incoming handle is disposed in the finally block
                    // whatever happens.
                    LoaderHandle loaderForIRMovieObj = new LoaderHandle(loader);
                    
                    // load movie from RAM
                    IRMovieObjectBase   movie   =  IRMovieObjectBase.LoadFromRAM(loaderForIRMovieObj,
                                                                                 openFlags, ref fileType, ref error);
                    
                    if ((null == movie) || (0 != error))
                    {
                        throw new IRAccessLibException(String.Format("IR file loader experienced error ({0}[0x{0:X8}]) while loading the IS3 data", error));
                    }
                    
                    GC.KeepAlive(this);
                    return LoadPrivate_IS3_2(movie, openFlags, bmpGenerationSettings,
                                             irCameraBehaviorMode, ref fileType,
                                             log, showProgressBar);
                }
                else
                {
                    LoaderHandle loaderForIRImage = new LoaderHandle(loader);
                    
                    // load image from RAM
                    IRImageBase image   =  IRImageBase.LoadFromRAM(loaderForIRImage,
                                                                  openFlags, ref fileType, ref error);
                    
                    if ((null == image) || (0 != error))
                    {
                        throw new IRAccessLibException(String.Format("IR file loader experienced error ({0}[0x{0:X8}]) while loading the IS2 data", error));
                    }
                    
                    GC.KeepAlive(this);
                    return LoadPrivate_IS2_2(image, openFlags, bmpGenerationSettings,
                                             irCameraBehaviorMode, ref fileType,
                                             log, showProgressBar);
                }
            }
            finally
            {
                if (null != loader)
                { loader.Dispose();     }
            }
        }
        
        //    MethodName:       LoadPrivate_IS2_2
        //    MethodName:       LoadPrivate_IS3_2
        //
        //    Description:      These methods construct the camera-family specific image or movie object
        //                      and update IRFileExObject_internal member variables.
        //
        //    Return Value:     The IRLoadable pointer to IRFileExObject_internal member variable.
        private IRLoadable LoadPrivate_IS2_2(IRImageBase imageObj,
                                             uint openFlags,
                                             IIRBitmapGenerationSettings bmpGenerationSettings,
                                             bool irCameraBehaviorMode, ref ImageTypes fileType,
                                             IDebuggingLogger log, bool showProgressBar)
        {
            // Stays null for any camera family not listed in the switch, which leads to the
            // NotSupportedException below.
            IRImgISI    image       = null;
            
            // When fileType is not STATIC, nothing is built or stored, and the current _irObject
            // is returned, which is null for a fresh instance.
            if (ImageTypes.IR_IMAGE_TYPE_STATIC == fileType)
            {
            	IR_CAMERA_FAMILY    family  = imageObj.GetIRCameraFamily();
            	
                // Five families are supported for still images. Each constructor receives this
                // instance, the loaded image and the settings cast to the concrete
                // IRBitmapGenerationSettings class, so any other IIRBitmapGenerationSettings
                // implementation fails the cast here.
                switch (family)
                {
                	case IR_CAMERA_FAMILY.IRCAMERA_FAMILY_FLEXCAM:
            			image   = new IRImageFlexCam(this, imageObj, (IRBitmapGenerationSettings)bmpGenerationSettings, irCameraBehaviorMode);
						break;
                	case IR_CAMERA_FAMILY.IRCAMERA_FAMILY_GLADIATOR:
            			image   = new IRImageGladiator(this, imageObj, (IRBitmapGenerationSettings)bmpGenerationSettings, irCameraBehaviorMode);
						break;
                	case IR_CAMERA_FAMILY.IRCAMERA_FAMILY_NEMESIS:
            			image   = new IRImageNemesis(this, imageObj, (IRBitmapGenerationSettings)bmpGenerationSettings, irCameraBehaviorMode);
						break;
                	case IR_CAMERA_FAMILY.IRCAMERA_FAMILY_ROMULUS:
            			image   = new IRImageRomulus(this, imageObj, (IRBitmapGenerationSettings)bmpGenerationSettings, irCameraBehaviorMode);
						break;
                	case IR_CAMERA_FAMILY.IRCAMERA_FAMILY_PRITARA:
                		image   = new IRImagePritara(this, imageObj, (IRBitmapGenerationSettings)bmpGenerationSettings, irCameraBehaviorMode);
                		break;
                }

                if (null == image)
                {
                    throw new NotSupportedException("Unsupported IR image file");
                }
                
                // The loader is taken from the image object, not from the caller, so later saves
                // and read-only queries go through the image's own loader.
                IS2Loader   loaderObj   = imageObj.GetLoader();

                _loader         = loaderObj;
                
                String      filePath    = loaderObj.GetFullFilePath();
                
                _fullPath               = filePath;
                _fileName               = Path.GetFileName(filePath);
                _nameWithoutExtension   = Path.GetFileNameWithoutExtension(_fullPath);
                // Assigned last, after the loader and the name fields, so the instance only counts
                // as loaded once all of its state is filled in.
                _irObject               = image;
            }
            
            return _irObject;
        }
        
         /// <summary>
         /// Follows the same checks and disposal rule as LoadPrivate_IS2_IS3, but always takes the
         /// movie route whatever fileType the caller passes.
         /// </summary>
         private IRLoadable LoadPrivate_IS3(LoaderHandle loader,
                                            uint openFlags, 
                                            IIRBitmapGenerationSettings bmpGenerationSettings,
                                            bool irCameraBehaviorMode, ref ImageTypes fileType,
                                            IDebuggingLogger log, bool showProgressBar)
        {
            try
            {
                if (null != _irObject)
                {
                    throw new InvalidOperationException("IR image has already been loaded. Use another instance of IRFileExObject_internal if you want to load another IR image file.");
                }

                if (null == loader.Get())
                {
                    throw new System.ArgumentException("Null IS2 loader", "loader");
                }
                
                if ((openFlags & IR_OPEN_FLAG_CRITIQUE) != 0)
                {
                    throw new System.ArgumentException("Interactive open mode is reserved for future use");
                }
                
                _openFlags  = openFlags;

                int     error   = 0;
                
                if (null == bmpGenerationSettings)
                {
                    bmpGenerationSettings   = IRBitmapGenerationSettings.DefaultMediumQualityMediumSpeedSettings;
                }
                
                // load movie from RAM
                LoaderHandle loaderForIRMovieObj = new LoaderHandle(loader);
                
                IRMovieObjectBase   movie   = IRMovieObjectBase.LoadFromRAM(loaderForIRMovieObj,
                                                                            openFlags, ref fileType, ref error);
                
                if ((null == movie) || (0 != error))
                {
                    throw new IRAccessLibException(String.Format("IR file loader experienced error ({0}[0x{0:X8}]) while loading the IS2 data", error));
                }

            	GC.KeepAlive(this);
                return LoadPrivate_IS3_2(movie, openFlags, bmpGenerationSettings,
                                         irCameraBehaviorMode, ref fileType,
                                         log, showProgressBar);
            }
            finally
            {
                if (null != loader)
                { loader.Dispose();     }
            }
        }
        
       private IRLoadable LoadPrivate_IS3_2(IRMovieObjectBase imageObj,
                                            uint openFlags,
                                            IIRBitmapGenerationSettings bmpGenerationSettings,
                                            bool irCameraBehaviorMode, ref ImageTypes fileType,
                                            IDebuggingLogger log, bool showProgressBar)
        {
            IRMovieObjectISI    movie       = null;
            
            // Returns the local movie, so any non-MOVIE file type yields null and leaves the
            // instance state untouched apart from _openFlags.
            if (ImageTypes.IR_IMAGE_TYPE_MOVIE == fileType)
            {
                IR_CAMERA_FAMILY    family  = imageObj.GetIRCameraFamily();
                
                // Romulus is the only camera family with a movie class; every other family throws
                // NotSupportedException below.
                switch (family)
                {
                	case IR_CAMERA_FAMILY.IRCAMERA_FAMILY_ROMULUS:
                        movie   = new IRMovieObjectRomulus(this, imageObj, (IRBitmapGenerationSettings)bmpGenerationSettings,
                                                           irCameraBehaviorMode);
                        break;
                }
                
                if (null == movie)
                {
                    throw new NotSupportedException("Unsupported IR movie file");
                }
                
                IS2Loader   loaderObj   = imageObj.GetLoader();

                _loader         = loaderObj;
                
                String      filePath    = loaderObj.GetFullFilePath();
                
                _fullPath               = filePath;
                _fileName               = Path.GetFileName(filePath);
                _nameWithoutExtension   = Path.GetFileNameWithoutExtension(_fullPath);
                _irObject               = movie;
            }
            
            return movie;
        }
        #endregion
        
        #region Resource Tracking Helper Methods
        private void ThrowIfIRImageIsNotLoaded()
        {
            if (null == _irObject)
            {
                throw new InvalidOperationException("Invalid IRFileExObject_internal state: IR image has not yet been loaded");
            }
        }
        #endregion

        #region Rendering/Saving Support
        /// <summary>
        /// Picks the hook by the runtime type of the loaded object: a still image first, then a
        /// movie. If the object is neither, nothing is called.
        /// </summary>
        private void PrepareForSave(bool persistingToDisk)
        {
            IRImgISI    imageObj    = _irObject as IRImgISI;
            
            if (null != imageObj)
            {
                imageObj.PrepareForSave(persistingToDisk);              
            }
            else 
            {
                IRMovieObjectISI    movieObj    = _irObject as IRMovieObjectISI;
                
                if (null != movieObj)
                {
                    movieObj.PrepareForSave(persistingToDisk);
                }
            }
            
            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Mirror of PrepareForSave. SaveAs_Internal calls it from a finally block, so it runs
        /// after a save that failed as well.
        /// </summary>
        private void DoAfterSaveProcessing()
        {
            IRImgISI    imageObj    = _irObject as IRImgISI;
            
            if (null != imageObj)
            {
                imageObj.DoAfterSaveProcessing();
            }
            else 
            {
                IRMovieObjectISI    movieObj    = _irObject as IRMovieObjectISI;
                
                if (null != movieObj)
                {
                    movieObj.DoAfterSaveProcessing();
                }
            }
            
            GC.KeepAlive(this);
        }
        #endregion
        
        #region Code for Dispose() prototyped in IDispose
        /// <summary>
        /// Empty in this class; IRFileExObject overrides it and calls back into it for both values
        /// of the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
        
        /// <summary>
        /// Runs the disposing path, then tells the runtime to skip finalization for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
    }
}
