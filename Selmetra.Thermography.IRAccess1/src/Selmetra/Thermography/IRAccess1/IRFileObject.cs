using System;
using System.Runtime.InteropServices;
using System.IO;

using SmartHandles;

using Selmetra.Thermography.LibSupport1;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IS2;

namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>
    /// <para>
    /// IRFileExObject object represents an IR file image.
    /// <br/>
    /// IR files are loaded into an IRFileExObject object, manipulated as desired (manipulations include 
    /// assignment/reassignment of values to fields/properties, deletion/insertion of auxiliary files, 
    /// transfering auxiliary files from other IR file images, deletion/insertion/replacement and more) and saved back into 
    /// (optionally new) IR image files.
    /// </para>
    /// </summary>
    [Guid("E858024D-C8BA-45E4-9126-9829F8F76311")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class IRFileObject : IRFile
    {
        #region Construct * Destruct

        /// <summary>
        /// Constructs a new IRFileObject instance
        /// </summary>		
        public IRFileObject()
        {
            // A null _irImage marks the "not loaded" state. Load, Save and the property getters
            // all test it.
            _openFlags = 0;
            _loader = null;
            _irImage = null;
            _fileName = null;
            _nameWithoutExtension = null;
            _fullPath = null;
        }
        
        #endregion
        
        #region Implementation


        /////////////////////
        // IRFile Properties
        /////////////////////


        /// <summary>
        /// Gets the file name of this IR image file (w/o the file extension)
        /// </summary>
        public string Name
        {
            get { return _fileName; }
        }

        /// <summary>
        /// Gets the file name of this IRFile (w/o the file extension)
        /// </summary>
        public string NameWithoutExtension
        {
            get { return _nameWithoutExtension; }
        }


        /// <summary>
        /// Gets the full path name of this IRFile 
        /// (The full path name is the full path of the file, including its name and extension)
        /// </summary>
        public string FullPath
        {
            get { return _fullPath; }
        }


        /// <summary>
        /// Gets the IR image corresponding to this IRFile, if any is loaded. 
        /// Returns null if this IRFile is not bound to any IR image which means: 
        /// that a valid image was not yet successfully loaded into this IRFile, 
        /// or the image was closed or disposed.
        /// </summary>
        public IRImg LoadedIRImage
        {
            get { return _irImage; }
        }

        
        /// <summary>
        /// <para>
        /// IRFile images are loaded into an IRFileObject object, manipulated (in-memory) as desired and saved back into 
        /// (optionally new) IR image files.
        /// </para>
        /// </summary>
        /// <param name="fileName">IR file name to be loaded</param>
        /// <param name="openFlags">
        /// you may specify an OR-ed value of the following values:
        /// <para>
        /// IR_RDWR: Advises the IRAccess library to load this image with the best access rights available.
        /// It will attempt to load the image file with read/write permissions to the underlying file/media.
        /// When read/write rights aren't available, the library will fall back to loading the image file 
        /// with the best access rights available after this attempt.
        /// This is the default access mode that should be used by the library client applications.
        /// </para>
        /// <para>
        /// IR_RDONLY: Ensures read-only access to image files.
        /// </para>
        /// <para>
        /// IR_NOCACHE (32768): Ensures that the disk cache will not be used to read image data from the underlying file.		
        /// </para>
        /// <para>
        /// IR_NOSLEEPCDROM (131072): Instructs the IRAccess library not to wake up a CD-Rom that was put to sleep.		
        /// </para>		
        /// <para>
        /// IR_INTERACTIVE: Reserved for future use.
        /// Note: In the current implementation, setting this flag causes an ArgumentException to be thrown.
        /// </para>
        /// </param>
        /// <param name="bmpGenerationSettings">a reference to an IIRBitmapGenerationSettings interface that 
        /// enables control over the method used to generate bitmaps</param>
        /// <param name="log">an interface to a debugger logging mechanism that the IR file may employ to record insights about 
        /// IR file image operations progress</param>
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        /// <returns>handle to the IRImg instance bounded to this IRFile</returns>
        public IRImg Load(string fileName, uint openFlags, IIRBitmapGenerationSettings bmpGenerationSettings, 
            IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            ImageTypes ignored = 0;
            // The detected file type is not returned to the caller. Camera behaviour mode is
            // always passed as false.
            return LoadPrivate(fileName, openFlags, bmpGenerationSettings, false, ref ignored, log, showProgressBar);
        }


        /// <summary>
        /// <para>
        /// IRFile images are loaded into an IRFileObject object, manipulated (in-memory) as desired and saved back into 
        /// (optionally new) IR image files.
        /// </para>
        /// <para>The Library will create a default preset "bmpGenerationSettings" and load the file with the default open flags
        /// which are: OpenFlags.IR_RDWR 
        /// </para>
        /// </summary>
        /// <param name="fileName">IR file name to be loaded</param>
        /// <param name="log">an interface to a debugger logging mechanism that the IR file may employ to record insights about 
        /// IR file image operations progress</param>
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        /// <returns>handle to the IRImg instance bounded to this IRFile</returns>
        public IRImg Load(string fileName, IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            ImageTypes ignored = 0;
            // Passes 2u as the open flags, the same value SaveAsRAMFile uses when it reloads a RAM
            // copy.
            IRImg retVal = LoadPrivate(fileName, 2u, IRBitmapGenerationSettings.InitialLibraryReleaseSettings, false, ref ignored, log, showProgressBar);
            // Keeps this instance reachable until the load has fully returned.
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// IRFile images are loaded into an IRFileObject object, manipulated (in-memory) as desired and saved back into 
        /// (optionally new) IR image files.
        /// <para>The Library will create a default preset "bmpGenerationSettings" </para>
        /// </summary>
        /// <param name="fileName">IR file name to be loaded</param>
        /// <param name="irCameraBehaviorMode">If set to true, the diretional properties setting and getting will be done based 
        /// on the IR camera behavior mode, i.e. every time you set or get the directional properties the values will be based on the actual IR camera mounting position.
        /// If this argument set to false the directional properties get and setting will be done based on the reference position mode, i.e. will always imitate a handheld IR camera position
        /// like a VALVOBEX Exx IR camera.
        /// Note: In the current implementation, this argument is ignored and the reference position mode is used.</param>
        /// <param name="log">an interface to a debugger logging mechanism that the IR file may employ to record insights about 
        /// IR file image operations progress</param>
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        /// <returns>handle to the IRImg instance bounded to this IRFile</returns>
        public IRImg LoadEx(string fileName, [MarshalAs(UnmanagedType.U1)] bool irCameraBehaviorMode, IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            ImageTypes ignored = 0;
            // irCameraBehaviorMode is not forwarded; false is always passed. The open flags are 0
            // here, unlike Load, which passes 2u.
            IRImg retVal = LoadPrivate(fileName, 0, IRBitmapGenerationSettings.InitialLibraryReleaseSettings, false, ref ignored, log, showProgressBar);
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// Once IRFile image have been loaded into an IRFileObject object, you may manipulate (in-memory) as desired and save back into 
        /// the same file.
        /// <para>
        /// If the file is on a read only media, non-read only file or not having the write permission, the save will
        /// fail.
        /// </para>
        /// <para>The Library will update the XML Digest file location and indication.
        /// This method is preferable since it will preserve the original decoration / media type (i.e disk file / file on any RAM file implementation).
        /// </para>
        /// </summary>
        /// <param name="log">an interface to a debugger logging mechanism that the IR file may employ to record insights about 
        /// IR file image operations progress</param>    
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        public void Save(IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            // This check fails before anything is prepared for saving. SaveAs_Internal repeats it
            // for callers of SaveAs.
            if (_irImage == null)
            {
                throw new InvalidOperationException("Invalid IRFileObject state: IR image has not yet been loaded");
            }
        
            // A null file name makes SaveAs_Internal save to the file this object was loaded from.
            SaveAs(null, log, showProgressBar);
        }

        /// <summary>
        /// <para>Once IR image files have been loaded into an IRFileObject instance, you may manipulate (in-memory) as desired and save back into 
        /// (optionally new) IR image files.</para>
        /// <para>The Library will update the XML Digest file location and indication.
        /// This method is preferable since it will preserve the original decoration / media type (i.e disk file / file on any RAM file implementation).
        /// </para>
        /// </summary>
        /// <param name="fileName">full path specification of the IRFile where the data will be saved to</param>
        /// <param name="log">an interface to a debugger logging mechanism that the IR file may employ to record insights about 
        /// IR file image operations progress</param>
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        public void SaveAs(string fileName, IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            SaveAs_Internal(fileName, log, showProgressBar);
        }


        /// <summary>
        /// <para>
        /// IRFile image are loaded into an IRFileObject object, manipulated (in-memory) as desired and saved back into 
        /// a new instance of an IR file residing in RAM.
        /// <br />
        /// The IR image(s) thus saved can be used like any other loaded image in RAM/disk.
        /// Use the instance that was returned by this method since it serves as a handle to the RAM IR file thus saved.
        /// If the save was unsuccessful, an appropriate exception will be thrown.
        /// </para>
        /// </summary>
        /// <param name="log">an interface to a debugger logging mechanism that the IR file may employ to record insights about 
        /// IR file image operations progress</param>        
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        /// <returns>IR image residing in RAM that has been saved as a result of this method</returns>
        public IRImg SaveAsRAMFile(IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            if (_irImage == null)
            {
                throw new InvalidOperationException("Invalid IRFileObject state: IR image has not yet been loaded");
            }
            IRImg retVal;
            ImageTypes ignored = 0;
            try
            {                
                // false is passed here, whereas a disk save passes true. DoAfterSaveProcessing in
                // the outer finally undoes this preparation even when the save throws.
                _irImage.PrepareForSave(false);
                using (BufferedRamHandle ramHandle = new BufferedRamHandle())
                {
                    try
                    {
                        // If the RAM buffer cannot be allocated, the handle is left empty and Save
                        // receives null. Any failure is then reported through err instead of as an
                        // OutOfMemoryException.
                        ramHandle.reset(new BufferedIO_RAM(false));
                    }
                    catch (OutOfMemoryException)
                    {
                        ramHandle.reset(null);
                    }
                    // The loader writes the whole current image into the RAM buffer.
                    int err = _loader.Save(ramHandle.Get());
                    // release takes the buffer out of the handle, so disposing ramHandle does not
                    // free the data that LoadIS2 reads next.
                    BufferedIO ram = ramHandle.release();
                    if (err != 0)
                    {
                        // A nonzero error stops the clone before any reload is attempted.
                        IRAccessLibException.ThrowIOException(null, err);                        
                    }
                    // This temporary object performs the reload. It is disposed afterwards, while
                    // the returned IRImg stays bound to it.
                    IRFileObject tmpIRFileObj = new IRFileObject();
                    try
                    {
                        using (LoaderHandle loadedIS2 = new LoaderHandle(IS2Loader.LoadIS2(ram, 1u, ref err)))
                        {
                            // A second handle is created because LoadPrivate_IS2 disposes the
                            // handle it receives, and the enclosing using disposes loadedIS2
                            // separately.
                            retVal = tmpIRFileObj.LoadPrivate_IS2(new LoaderHandle(loadedIS2),
                                           2u, IRBitmapGenerationSettings.InitialLibraryReleaseSettings, 
                                           false, ref ignored, log, showProgressBar);
                        }
                    }
                    finally
                    {
                        tmpIRFileObj.Dispose();
                    }
                }
            }
            finally
            {
                // This runs on success and on every exception path, so PrepareForSave(false) is
                // always paired with it.
                _irImage.DoAfterSaveProcessing();
            }
            GC.KeepAlive(this);
            return retVal;
        }


        /// <summary>
        /// Load image from an IR image file that was a result of saving another IR image file (this instance)
        /// </summary>
        /// <param name="existingFile">source IR file that was a result of saving another IR image file (this instance)</param>
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        /// <returns>handle to the IRImg instance bounded to this IRFile</returns>
        public IRImg LoadFromRAMFile(IRLoadable existingFile, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            // The handle wraps existingFile.File. release below gives up ownership, so leaving the
            // using block does not release the source file.
            using (IRFileBaseHandle existingIRFile = new IRFileBaseHandle(existingFile.File))
            {
                // The cast result is used without a null check, so existingFile.File must be an
                // IRFileObject.
                IRFileObject existingIRFileInternal = existingIRFile.Get() as IRFileObject;
                _openFlags = existingIRFileInternal._openFlags;
                // The image and loader references are shared with the source object, so both
                // objects then refer to the same image.
                _irImage = existingIRFileInternal._irImage;
                var loader = existingIRFileInternal._loader;
                _loader = loader;

                string loaderFullPath = loader.GetFullFilePath();
                // Names are updated only when the loader reports a path. Otherwise the previous
                // values, null on a fresh object, are kept.
                if (!string.IsNullOrEmpty(loaderFullPath))
                {
                    _fullPath = loaderFullPath;
                    _fileName = Path.GetFileName(loaderFullPath);
                    _nameWithoutExtension = Path.GetFileNameWithoutExtension(_fullPath);
                }
                existingIRFile.release();
                GC.KeepAlive(this);
                return _irImage;
            }
        }

        #endregion


        #region Internal Workers

        /// <summary>
        /// Save data into a new or an existing image file.
        /// If parameter file is null or the same file that was used to initialize this IR file object
        /// this method will perform a full save to the existing file. Otherwise, the JPEG segments or their parts
        /// are optimized, appended or deleted and the changed segments are saved to the new file
        /// </summary>
        /// <param name="fileName">the full path name of the new or an existing image file to which the data will be saved</param>
        /// <param name="log">an interface to a debugger logging mechanism that the IR file may employ to record insights about 
        /// IR file image operations progress</param>        
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        internal void SaveAs_Internal(string fileName, IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            if (_irImage == null)
            {
                throw new InvalidOperationException("Invalid IRFileObject state: IR image has not yet been loaded");
            }
        
            try
            {
                // true marks a save to a file. The finally block always calls
                // DoAfterSaveProcessing to pair with it.
                _irImage.PrepareForSave(true);
                bool readOnlyMedia = false, readOnlyFile = false, postCloseState = false;
                // The loader reports the failure cause through the three ref flags.
                int err = _loader.Save(fileName, ref postCloseState, ref readOnlyFile, ref readOnlyMedia);
                if (err != 0)
                {
                    // The order sets precedence: a lost file wins over read-only media, and
                    // read-only media wins over a read-only file. A generic IO error is thrown
                    // only when no flag is set.
                    if (postCloseState) { LossOfIRFileException.Throw(err); }
                    if (readOnlyMedia) { ReadOnlyException.ThrowReadOnlyMedia(null); }
                    if (readOnlyFile) { ReadOnlyException.ThrowReadOnlyFile(null); }
                    IRAccessLibException.ThrowIOException(null, err);                    
                }
                // After an in-place save (null or empty name), the existing names are kept. A new
                // name is taken from the loader, which may normalise it into a full path.
                if (!string.IsNullOrEmpty(fileName))
                {
                    string loaderFullPath = _loader.GetFullFilePath();
                    _fullPath = loaderFullPath;
                    _fileName = Path.GetFileName(loaderFullPath);
                    _nameWithoutExtension = Path.GetFileNameWithoutExtension(_fullPath);
                }
            }
            finally
            {
                _irImage.DoAfterSaveProcessing();
            }
            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Is this FileObject in read-only mode? (true or false)
        /// <para>
        /// Notes: 
        /// a file can be read-only if it has the read-only attribute; 
        /// files located on a read only CD can't be read-write even if the R/O file attribute is not set
        /// </para>
        /// </summary>
        public bool IsReadOnly
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                ThrowIfIRImageIsNotLoaded();
                
                //image files on a CD-ROM drive are always read only
                bool isReadOnly = true;
                // A file loaded from CD-ROM returns true without querying the file attribute.
                if (_loader.IsLoadedFromCDROM())
                {
                    GC.KeepAlive(this);
                    return isReadOnly;
                }

                // The initial true is replaced by the attribute value read by the loader.
                int err = _loader.GetReadOnlyAttribute(ref isReadOnly);
                if (err != 0)
                {
                    IRAccessLibException.ThrowIOException(_fullPath, err);
                }
                GC.KeepAlive(this);
                return isReadOnly;
            }
        }

        /// <summary>
        /// Is the underlying media of this FileObject read-only? (true or false). 
        /// In the current implementation, if the underlyng media is read-only true
        /// is returned, otherwise false is returned. 
        /// </summary>
        public bool IsOnReadOnlyMedia
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                ThrowIfIRImageIsNotLoaded();
                
                //image files on a CD-ROM drive are always read only
                bool isOnReadOnlyMedia = _loader.IsLoadedFromCDROM();
                GC.KeepAlive(this);
                return isOnReadOnlyMedia;
            }
        }


        /// <summary>
        /// Gets the open flags that were used when the IR file was opened. 
        /// See the Load interface documentation for the description
        /// of this field and the possible values it may take
        /// </summary>
        public int OpenFlags
        {
            get
            {
                ThrowIfIRImageIsNotLoaded();
                // The flags are stored as uint and cast to int. A value above int.MaxValue would
                // come back negative; 131072 fits.
                return (int)_openFlags;
            }
        }


        /// <summary>
        /// Unlike OpenFlags, this does not check that an image is loaded. On a fresh object it
        /// returns 0.
        /// </summary>
        internal uint GetOpenFlagsInternal()
        {
            return _openFlags;
        }


        /// <summary>
        /// <para>
        /// Private worker that loads IR image file.
        /// </para>
        /// </summary>
        /// <param name="fileName">IR file name to be loaded</param>
        /// <param name="bmpGenerationSettings">method to be used for bitmap generation</param>
        /// <param name="log">an interface to a debugger logging mechanism that the IR file may employ to record insights about IR file image operations progress</param>
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        /// <returns>handle to the IRImg instance bounded to this IRFile</returns>
        private IRImg LoadPrivate(string fileName, uint openFlags, IIRBitmapGenerationSettings bmpGenerationSettings, 
            [MarshalAs(UnmanagedType.U1)] bool irCameraBehaviorMode, ref ImageTypes fileType, 
            IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            fileType = 0;
            // Each instance loads at most one image; a second load always throws.
            if (_irImage != null)
            {
                throw new InvalidOperationException("IR image has already been loaded. Use another instance of IRFileObject if you want to load another IR image file.");
            }
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("Null/Empty IR file name", "fileName");
            }
            // The exception message identifies this bit as the reserved interactive mode.
            if ((openFlags & 8u) != 0u)
            {
                throw new ArgumentException("Interactive open mode is reserved for future use");
            }
            // This is stored before the load. If the load then throws, _openFlags keeps the new
            // value while _irImage stays null.
            _openFlags = openFlags;
            int err = 0;
            IRImageBase imageObj;
            IIRBitmapGenerationSettings newBmpGenerationSettings = bmpGenerationSettings;
            // A null settings object falls back to the medium quality, medium speed preset.
            if (bmpGenerationSettings == null)
            {
                newBmpGenerationSettings = IRBitmapGenerationSettings.DefaultMediumQualityMediumSpeedSettings;
            }
            imageObj = IRImageBase.LoadFromFile(fileName, openFlags, ref fileType, ref err);                                                         
            if ((imageObj != null) && (err == 0))
            {
                GC.KeepAlive(this);
                return LoadPrivate_IS2_2(imageObj, openFlags, newBmpGenerationSettings, irCameraBehaviorMode, ref fileType, log, showProgressBar);
            }
            // The error is shown in decimal and in hex; for example, err 5 gives "5[0x00000005]".
            // This is also reached when imageObj is null with err 0.
            throw new IRAccessLibException(string.Format("IR file loader experienced error ({0}[0x{1:X8}]) while loading the file {2}", err, err, IRAccessLibException.DecorateFileName(fileName)));
        }


        /// <summary>
        /// <para>
        /// Private worker that loads IR image file.
        /// </para>
        /// </summary>
        /// <param name="loader">IS2Loader instance to be loaded</param>
        /// <param name="bmpGenerationSettings">method to be used for bitmap generation</param>
        /// <param name="log">an interface to a debugger logging mechanism that the IR file may employ to record insights about IR file image operations progress</param>
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        /// <returns>handle to the IRImg instance bounded to this IRFile</returns>
        private IRImg LoadPrivate_IS2(LoaderHandle loader, uint openFlags, IIRBitmapGenerationSettings bmpGenerationSettings, 
            [MarshalAs(UnmanagedType.U1)] bool irCameraBehaviorMode, ref ImageTypes fileType,
            IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            int err = 0;
            // The using disposes the handle on every path, including the throws, so callers must
            // pass a handle they are willing to give up.
            using (loader)
            {
                if (_irImage != null)
                {
                    throw new InvalidOperationException("IR image has already been loaded. Use another instance of IRFileObject if you want to load another IR image file.");
                }
                if (loader.Get() == null)
                {
                    throw new ArgumentException("Null IS2 loader", "loader");
                }
                if ((openFlags & 8u) != 0u)
                {
                    throw new ArgumentException("Interactive open mode is reserved for future use");
                }
                _openFlags = openFlags;
                IRImageBase imageObj;
                IIRBitmapGenerationSettings newBmpGenerationSettings = bmpGenerationSettings;
                if (bmpGenerationSettings == null)
                {
                    newBmpGenerationSettings = IRBitmapGenerationSettings.DefaultMediumQualityMediumSpeedSettings;
                }
                // A fresh handle is passed because this one is disposed when the using block ends.
                imageObj = IRImageBase.LoadFromRAM(new LoaderHandle(loader), openFlags, ref fileType, ref err);
                if ((imageObj != null) && (err == 0))
                {
                    GC.KeepAlive(this);
                    return LoadPrivate_IS2_2(imageObj, openFlags, newBmpGenerationSettings, irCameraBehaviorMode, ref fileType, log, showProgressBar);
                }
            }
            // This is reached when LoadFromRAM returns null or a nonzero error. If imageObj is
            // null with err 0, the message shows 0.
            throw new IRAccessLibException(string.Format("IR file loader experienced error ({0}[0x{1:X8}]) while loading the IS2 data", 
                err, err));
        }



        /// <summary>
        /// <para>
        /// Private worker that loads IR image file.
        /// </para>
        /// </summary>
        /// <param name="bmpGenerationSettings">method to be used for bitmap generation</param>
        /// <param name="log">an interface to a debugger logging mechanism that the IR file may employ to record insights about IR file image operations progress</param>
        /// <param name="showProgressBar">indication whether to show/not show a progress bar</param>
        /// <returns>handle to the IRImg instance bounded to this IRFile</returns>
        private IRImg LoadPrivate_IS2_2(IRImageBase imageObj, uint openFlags, IIRBitmapGenerationSettings bmpGenerationSettings, 
            [MarshalAs(UnmanagedType.U1)] bool irCameraBehaviorMode, ref ImageTypes fileType,
            IDebuggingLogger log, [MarshalAs(UnmanagedType.U1)] bool showProgressBar)
        {
            IRImgISI irImgLatestSpecVersion = null;
            // Only RefText images are bound. For any other type, _irImage is returned unchanged,
            // which is null on a fresh object, so Load can return null without throwing.
            if (fileType == ImageTypes.RefText)
            {
                IR_CAMERA_FAMILY irCamFamily = imageObj.GetIRCameraFamily();
                switch (irCamFamily)
                {
                    case IR_CAMERA_FAMILY.VALVOBEX_IR_CAMERA_FAMILY_FLEX_CAM:
                    {
                        // The settings are cast to the concrete IRBitmapGenerationSettings, so any
                        // other implementation of the interface causes an InvalidCastException.
                        irImgLatestSpecVersion = new IRImageFlexCam(this, imageObj, (IRBitmapGenerationSettings)bmpGenerationSettings, irCameraBehaviorMode);
                        break;
                    }
                    case IR_CAMERA_FAMILY.VALVOBEX_IR_CAMERA_FAMILY_GLADIATOR:
                    {
                        irImgLatestSpecVersion = new IRImageGladiator(this, imageObj, (IRBitmapGenerationSettings)bmpGenerationSettings, irCameraBehaviorMode);
                        break;
                    }
                    case IR_CAMERA_FAMILY.VALVOBEX_IR_CAMERA_FAMILY_NEMESIS:
                    {
                        irImgLatestSpecVersion = new IRImageNemesis(this, imageObj, (IRBitmapGenerationSettings)bmpGenerationSettings, irCameraBehaviorMode);
                        break;
                    }
                    case IR_CAMERA_FAMILY.VALVOBEX_IR_CAMERA_FAMILY_ROMULUS:
                    {
                        irImgLatestSpecVersion = new IRImageRomulus(this, imageObj, (IRBitmapGenerationSettings)bmpGenerationSettings, irCameraBehaviorMode);
                        break;
                    }
                }
                // Any camera family not listed above leaves this null.
                if (irImgLatestSpecVersion == null)
                {
                    throw new NotSupportedException("Unsupported IR image file");
                }

                // The fields are set only after the image object has been constructed, so a
                // constructor exception leaves this object unloaded.
                IS2Loader loader = imageObj.GetLoader();
                _loader = loader;
                string loaderFullPath = loader.GetFullFilePath();
                _fullPath = loaderFullPath;
                _fileName = Path.GetFileName(loaderFullPath);
                _nameWithoutExtension = Path.GetFileNameWithoutExtension(_fullPath);
                // This is assigned last; from this point the object counts as loaded.
                _irImage = irImgLatestSpecVersion;
            }
            
            return _irImage;
        }


        private void ThrowIfIRImageIsNotLoaded()
        {
            if (_irImage == null)
            {
                throw new InvalidOperationException("Invalid IRFileObject state: IR image has not yet been loaded");
            }
        }

        #endregion


        #region Disposable pattern
        
        /// <summary>
        /// Performs the actual object deallocations and resources releasing
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        
        #endregion
        
        #region Members

        /// <summary>
        /// Loader object - obtained as a result of reading an image file.
        /// </summary>
        private IS2Loader _loader;

        /// <summary>
        /// IR image that is loaded by this file object. Set to null when a file isn't loaded (yet/anymore)
        /// </summary>
        private IRImgISI _irImage;

        /// <summary>
        /// Open flags provided when performing a reading (ie. loading) of the image file with this file object
        /// </summary>
        private uint _openFlags;

        /// <summary>
        /// Image file name.
        /// Notice: this member is null ref when a file isn't loaded (yet/anymore).
        /// </summary>
        private string _fileName;

        /// <summary>
        /// Image file name *w/o* the file extension.
        /// Notice: this member is null ref when a file isn't loaded (yet/anymore).
        /// </summary>
        private string _nameWithoutExtension;

        /// <summary>
        /// Image file full path specification.
        /// Notice: this member is null ref when a file isn't loaded (yet/anymore).
        /// </summary>
        private string _fullPath;

        #endregion
    }
}
