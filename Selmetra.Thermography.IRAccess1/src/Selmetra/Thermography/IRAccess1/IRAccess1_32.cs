/*
 * Defines two image classes and one movie class built on IRImgISI and IRMovieObjectISI. They
 * differ in how markers are set up, whether audio and sensor temperatures are available, and how
 * the device-side thumbnail is written. When saving, UpdateThumbnails(true) renders a fused
 * bitmap, fits it to the thumbnail's stored size on a white background and passes the locked pixel
 * rows to the thumbnail data object; RemoveThumbnails clears that data where supported. Each
 * constructor runs the base constructor first, then sets up markers, and disposes the base before
 * rethrowing if setup fails. The movie class also rebuilds a chosen frame's segments in the IS2
 * loader through CleanupIS2.
 */
namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>
    /// Image class whose markers come from InitMarkers_FlexCam and whose audio goes through the
    /// base stream helpers. Its thumbnail can be both rewritten and cleared.
    /// </summary>
    sealed class IRImageRomulus : IRImgISI
    {
        internal IRImageRomulus(Selmetra.Thermography.IRAccess.IRFile_Base irFile, Selmetra.Thermography.IRImage.IRImageBase imageObj, Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings bmpGenerationSettings, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool irCameraBehaviorMode)
            : base(irFile, imageObj, bmpGenerationSettings, irCameraBehaviorMode)
        {
            // If marker setup throws, the half-built object is disposed here, because the caller
            // never receives a reference it could dispose itself. The exception is then rethrown
            // unchanged.
            try
            {
                this.InitMarkers_FlexCam();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }
    
        /// <summary>
        /// Reads and writes go straight to the base audio stream helpers, so this class keeps no
        /// audio state of its own.
        /// </summary>
        public override Selmetra.Thermography.AudioLib.AudioDataStream AudioAnnotation
        {
            get
            {
                return this.GetAudioDataStream();
            }
            set
            {
                this.SetAudioDataStream(value);
            }
        }
    
        /// <summary>
        /// Clears the stored thumbnail by passing a null pointer with zero stride and zero length.
        /// When no thumbnail data object is returned, nothing happens.
        /// </summary>
        protected sealed override unsafe void RemoveThumbnails()
        {
            Selmetra.Thermography.IRData.IThumbnailImageData tid = Selmetra.Thermography.IRData.IIRDataServices.GetTIDeviceSideThumbnailData(this._loader, false);
            if (null != tid)
            {
                tid.SetThumbnailImageBlobPtr(null, 0, 0);
            }
            // Keeps this instance reachable until here, so it cannot be finalized while the
            // loader-based call above is still running.
            System.GC.KeepAlive(this);
        }
    
        /// <summary>
        /// Acts only when persistingToDisk is true. It renders the fused image, conforms it to the
        /// thumbnail's stored width, height and pixel format, replaces zero pixels, then passes the
        /// pixel block to the thumbnail data object.
        /// </summary>
        protected sealed override void UpdateThumbnails([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool persistingToDisk)
        {
            if (persistingToDisk)
            {
                Selmetra.Thermography.IRData.IThumbnailImageData tid_ = Selmetra.Thermography.IRData.IIRDataServices.GetTIDeviceSideThumbnailData(this._loader, true);
                if (null != tid_)
                {
                    SmartHandles.BitmapHandle fusedBmp_ = new SmartHandles.BitmapHandle();
                    try
                    {
                        // The thumbnail's current dimensions are the target; the rendered image is
                        // fitted to them, not the other way round.
                        int origWidth = tid_.GetThumbnailImageWidth();
                        int origHeight = tid_.GetThumbnailImageHeight();
                        string overlayCaption = "";
                        // Width and height of -1 are passed together with the thumbnail's pixel
                        // format, nearest-neighbour interpolation for both modes and an empty
                        // caption.
                        fusedBmp_.reset(this.GetFusedBitmap(-1, -1, this.BlendingLevel, this.PIPMode, 0, overlayCaption, Selmetra.Thermography.IRData.IThumbnailImageDataHelpers.GetPixelFormat(tid_), System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor, 0F));
                        int destWidth = fusedBmp_.op_MemberSelection().Width;
                        int destHeight = fusedBmp_.op_MemberSelection().Height;
                        // A new bitmap is built when either dimension or the pixel format differs.
                        // When all three match, the rendered bitmap is used as it is.
                        if ((origWidth != destWidth) || (origHeight != destHeight) || (fusedBmp_.op_MemberSelection().PixelFormat != Selmetra.Thermography.IRData.IThumbnailImageDataHelpers.GetPixelFormat(tid_)))
                        {
                            SmartHandles.BitmapHandle resizedFusedBmp_ = new SmartHandles.BitmapHandle();
                            try
                            {
                                try
                                {
                                    // The replacement bitmap has the thumbnail's exact size and
                                    // pixel format, so the block handed over later matches the
                                    // dimensions the thumbnail reports.
                                    resizedFusedBmp_.reset(new System.Drawing.Bitmap(origWidth, origHeight, Selmetra.Thermography.IRData.IThumbnailImageDataHelpers.GetPixelFormat(tid_)));
                                }
                                catch (System.OutOfMemoryException)
                                {
                                    resizedFusedBmp_.reset(null);
                                }
                                SmartHandles.GraphicsHandle g = new SmartHandles.GraphicsHandle();
                                try
                                {
                                    g.reset(System.Drawing.Graphics.FromImage(resizedFusedBmp_.@get()));
                                    if (null != g.op_MemberSelection())
                                    {
                                        // The whole render is drawn into a top-left rectangle that
                                        // is the smaller of the two sizes in each dimension.
                                        // Example: a 160x120 thumbnail and a 320x240 render give a
                                        // 160x120 copy rectangle, so the image is scaled down to
                                        // fill it. A 100x80 render gives a 100x80 rectangle drawn
                                        // unscaled, with white to the right and below.
                                        int sdx = System.Math.Min(origWidth, destWidth);
                                        int sdy = System.Math.Min(origHeight, destHeight);
                                        System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(0, 0, origWidth, origHeight);
                                        System.Drawing.Rectangle srcRect = new System.Drawing.Rectangle(0, 0, destWidth, destHeight);
                                        System.Drawing.Rectangle copyRect = new System.Drawing.Rectangle(0, 0, sdx, sdy);
                                        using (System.Drawing.Brush wBr = new System.Drawing.SolidBrush(System.Drawing.Color.White))
                                        {
                                            // The white fill means any area outside the copy
                                            // rectangle ends up white.
                                            g.op_MemberSelection().FillRectangle(wBr, destRect);
                                        }
                                        g.op_MemberSelection().DrawImage(fusedBmp_.@get(), copyRect, srcRect, System.Drawing.GraphicsUnit.Pixel);
                                    }
                                    // The Graphics is released before the bitmap it draws on
                                    // changes owner.
                                    g.reset(null);
                                    // From here on fusedBmp_ holds the resized bitmap, and that
                                    // bitmap is the one locked and written below.
                                    fusedBmp_.reset(resizedFusedBmp_.release());
                                }
                                finally
                                {
                                    g.Dispose();
                                }
                            }
                            finally
                            {
                                resizedFusedBmp_.Dispose();
                            }
                        }
                        int bmpWidth = fusedBmp_.op_MemberSelection().Width;
                        int bmpHeight = fusedBmp_.op_MemberSelection().Height;
                        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bmpWidth, bmpHeight);
                        // Locks the whole bitmap in its own pixel format, so Scan0 and Stride
                        // describe the bitmap's actual rows.
                        System.Drawing.Imaging.BitmapData bmp = fusedBmp_.op_MemberSelection().LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, fusedBmp_.op_MemberSelection().PixelFormat);
                        // Each row starts at Scan0 plus Stride times the row index. The inner loop
                        // steps one 16-bit word per pixel, covering Width words per row. Every
                        // word equal to zero is set to 128, and all other values are left alone.
                        for (int index1 = 0; index1 < bmp.Height; ++index1)
                        {
                            unsafe
                            {
                                ushort* maps = (ushort*)((byte*)bmp.Scan0.ToPointer() + bmp.Stride * index1);
                                for (int index2 = 0; index2 < bmp.Width; ++index2)
                                {
                                    if ((*maps) == 0)
                                    {
                                        *((short*)maps) = 128;
                                    }
                                    ++maps;
                                }
                            }
                        }
                        // A block is passed only for a positive stride: a pointer to the first
                        // row, the stride, and stride times height bytes. Example: 160 pixels at
                        // two bytes give a stride of 320, and 120 rows give 38400 bytes.
                        if (bmp.Stride > 0)
                        {
                            unsafe
                            {
                                void* Base = bmp.Scan0.ToPointer();
                                uint bcount = (uint)(System.Math.Abs(bmp.Stride) * bmpHeight);
                                tid_.SetThumbnailImageBlobPtr(Base, (uint)System.Math.Abs(bmp.Stride), bcount);
                            }
                        }
                        // Unlocking happens before the stride check, so the bitmap is not left
                        // locked when NotSupportedException is thrown for a non-positive stride.
                        fusedBmp_.op_MemberSelection().UnlockBits(bmp);
                        if (bmp.Stride <= 0)
                        {
                            throw new System.NotSupportedException("");
                        }
                    }
                    finally
                    {
                        // Disposes whichever bitmap fusedBmp_ holds at this point, whether the
                        // original render or the resized copy.
                        fusedBmp_.Dispose();
                    }
                }
                System.GC.KeepAlive(this);
            }
        }
    }
    
    /// <summary>
    /// Image class that builds its markers directly from loader segments and reports no sensor
    /// temperatures or audio. It has no thumbnail removal, and its thumbnail update renders at the
    /// thumbnail's size and centres the image vertically when the sizes still differ.
    /// </summary>
    sealed class IRImagePritara : IRImgISI
    {
        internal IRImagePritara(Selmetra.Thermography.IRAccess.IRFile_Base irFile, Selmetra.Thermography.IRImage.IRImageBase imageObj, Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings bmpGenerationSettings, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool irCameraBehaviorMode)
            : base(irFile, imageObj, bmpGenerationSettings, irCameraBehaviorMode)
        {
            try
            {
                Selmetra.Thermography.IRData.IIRImageInfoV1 ii;
                Selmetra.Thermography.IRData.ICalibratedMeasurementPointBackup obRom;
                Selmetra.Thermography.IRData.IIRSensorData2 sd2;
                Selmetra.Thermography.IRData.IIRPointMarkerSetup ps;
                Selmetra.Thermography.IRData.IIRPointMarkerSetup pt;
                int selectedPaletteIndex = 0;
                // The same lookup is made with false and with true. The false result feeds the
                // centre-point marker below; the true result only decides whether calibrated
                // marker data must be created first.
                Selmetra.Thermography.IRData.IIRMarkerSetup centerPointMarkerSetup = Selmetra.Thermography.IRData.IIRDataServices.GetTIDeviceSideCalibratedMarkerData(this._loader, false);
                Selmetra.Thermography.IRData.IIRMarkerSetup calibratedMarkerSetup = Selmetra.Thermography.IRData.IIRDataServices.GetTIDeviceSideCalibratedMarkerData(this._loader, true);
                // When no calibrated marker data exists, a segment of type 770 is added. The
                // object then returned is initialized from the sensor's emissivity and background
                // temperature, but only if it is an ICalibratedMeasurementPointBackup.
                if (null == calibratedMarkerSetup)
                {
                    sd2 = (Selmetra.Thermography.IRData.IIRSensorData2)Selmetra.Thermography.IRData.IIRDataServices.GetIRSensorData(this._loader);
                    this._loader.AddDataSegment((Selmetra.Thermography.IS2.SegmentType)770, ref selectedPaletteIndex);
                    obRom = Selmetra.Thermography.IRData.IIRDataServices.GetTIDeviceSideCalibratedMarkerData(this._loader, true) as Selmetra.Thermography.IRData.ICalibratedMeasurementPointBackup;
                    if (null != obRom)
                    {
                        obRom.InitializeNew(this._loader, sd2.GetEmissivity(), sd2.GetBgTempC());
                    }
                }
                // The centre-point marker uses marker type 0 and the setup fetched before any
                // segment was added.
                this._centerPoint = new Selmetra.Thermography.IRAccess1.IRMarkerImpl(this, 0, centerPointMarkerSetup);
                // The cast to IIRImageInfoV1 throws InvalidCastException if the info is of another
                // type. The outer catch then disposes the object and rethrows.
                Selmetra.Thermography.IRData.IIRImageInfoBase info = Selmetra.Thermography.IRData.IIRDataServices.GetThermalImageInfo((Selmetra.Thermography.IRAccess.TI_FAMILY)4, this._loader);
                ii = (Selmetra.Thermography.IRData.IIRImageInfoV1)info;
                SmartHandles.MarkerSegmentHandle ps2 = new SmartHandles.MarkerSegmentHandle();
                try
                {
                    SmartHandles.MarkerSegmentHandle pt2 = new SmartHandles.MarkerSegmentHandle();
                    try
                    {
                        try
                        {
                            // The hot and cold markers each get their own new PointMarkerSegment
                            // on this loader. An OutOfMemoryException from either allocation
                            // leaves that handle empty instead of propagating.
                            ps2.reset(new Selmetra.Thermography.IS2.PointMarkerSegment(this._loader));
                        }
                        catch (System.OutOfMemoryException)
                        {
                            ps2.reset(null);
                        }
                        try
                        {
                            pt2.reset(new Selmetra.Thermography.IS2.PointMarkerSegment(this._loader));
                        }
                        catch (System.OutOfMemoryException)
                        {
                            pt2.reset(null);
                        }
                        ps = (Selmetra.Thermography.IS2.PointMarkerSegment)ps2.@get();
                        pt = (Selmetra.Thermography.IS2.PointMarkerSegment)pt2.@get();
                        // _hotPoint and _coldPoint use marker types 2 and 3. Their visibility
                        // comes from the image info's show-hotpoint and show-coldpoint flags.
                        this._hotPoint = new Selmetra.Thermography.IRAccess1.IRMarkerImpl(this, (Selmetra.Thermography.IRAccess.IR_MARKER_TYPE)2, ps);
                        this._coldPoint = new Selmetra.Thermography.IRAccess1.IRMarkerImpl(this, (Selmetra.Thermography.IRAccess.IR_MARKER_TYPE)3, pt);
                        this._hotPoint.Visible = ii.GetShowHotpoint();
                        this._coldPoint.Visible = ii.GetShowColdpoint();
                    }
                    finally
                    {
                        pt2.Dispose();
                    }
                }
                finally
                {
                    ps2.Dispose();
                }
                System.GC.KeepAlive(this);
            }
            catch
            {
                // On failure the base resources are released before the exception propagates, as
                // in the other constructors.
                base.Dispose(true);
                throw;
            }
        }
    
        /// <summary>
        /// Returns NaN for every frame, column, row and unit; no sensor data is read.
        /// </summary>
        public sealed override double GetIRSensorTemp(int frameIndex, int sensorCol, int sensorRow, Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits)
        {
            return double.NaN;
        }
    
        /// <summary>
        /// The getter always returns null, and assigned values are discarded.
        /// </summary>
        public override Selmetra.Thermography.AudioLib.AudioDataStream AudioAnnotation
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
    
        /// <summary>
        /// Empty, so the stored thumbnail stays as it is.
        /// </summary>
        protected sealed override void RemoveThumbnails()
        {
        }
    
        /// <summary>
        /// Differs from the Romulus version in four ways. The fused image is requested at the
        /// thumbnail's size with default interpolation. Only a size mismatch triggers a redraw. The
        /// redraw target is always Format16bppRgb565. No zero-pixel replacement is done.
        /// </summary>
        protected sealed override void UpdateThumbnails([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool persistingToDisk)
        {
            if (persistingToDisk)
            {
                Selmetra.Thermography.IRData.IThumbnailImageData tid_ = Selmetra.Thermography.IRData.IIRDataServices.GetTIDeviceSideThumbnailData(this._loader, true);
                if (null != tid_)
                {
                    SmartHandles.BitmapHandle fusedBmp_ = new SmartHandles.BitmapHandle();
                    try
                    {
                        int origHeight = tid_.GetThumbnailImageHeight();
                        int origWidth = tid_.GetThumbnailImageWidth();
                        string overlayCaption = "";
                        fusedBmp_.reset(this.GetFusedBitmap(origWidth, origHeight, this.BlendingLevel, this.PIPMode, 0, overlayCaption, Selmetra.Thermography.IRData.IThumbnailImageDataHelpers.GetPixelFormat(tid_), System.Drawing.Drawing2D.InterpolationMode.Default, System.Drawing.Drawing2D.InterpolationMode.Default, 0F));
                        int destWidth = fusedBmp_.op_MemberSelection().Width;
                        int destHeight = fusedBmp_.op_MemberSelection().Height;
                        // Pixel format is not compared here, so a same-size render keeps whatever
                        // format GetFusedBitmap returned.
                        if ((origWidth != destWidth) || (origHeight != destHeight))
                        {
                            SmartHandles.BitmapHandle resizedFusedBmp_ = new SmartHandles.BitmapHandle();
                            try
                            {
                                try
                                {
                                    resizedFusedBmp_.reset(new System.Drawing.Bitmap(origWidth, origHeight, System.Drawing.Imaging.PixelFormat.Format16bppRgb565));
                                }
                                catch (System.OutOfMemoryException)
                                {
                                    resizedFusedBmp_.reset(null);
                                }
                                SmartHandles.GraphicsHandle g = new SmartHandles.GraphicsHandle();
                                try
                                {
                                    g.reset(System.Drawing.Graphics.FromImage(resizedFusedBmp_.@get()));
                                    if (null != g.op_MemberSelection())
                                    {
                                        // aspectRatio is the thumbnail's width over its height.
                                        // When the render is at least as wide as the thumbnail,
                                        // copyHeight becomes sdx times that ratio; otherwise it is
                                        // the smaller of the two heights. offsetY centres
                                        // copyHeight within the thumbnail height. Example for the
                                        // second branch: a 160x120 thumbnail and a 100x80 render
                                        // give sdx 100, copyHeight 80 and offsetY 20. The image
                                        // then sits unscaled between white bands of 20 rows, with
                                        // white to its right.
                                        double aspectRatio = ((double)origWidth) / origHeight;
                                        int sdx = System.Math.Min(origWidth, destWidth);
                                        int copyHeight = System.Math.Min(origHeight, destHeight);
                                        int offsetY;
                                        if (sdx == origWidth)
                                        {
                                            copyHeight = (int)(sdx * aspectRatio);
                                            offsetY = (origHeight - copyHeight) / 2;
                                        }
                                        else
                                        {
                                            offsetY = (origHeight - copyHeight) / 2;
                                        }
                                        System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(0, 0, origWidth, origHeight);
                                        System.Drawing.Rectangle srcRect = new System.Drawing.Rectangle(0, 0, destWidth, destHeight);
                                        // The whole render (srcRect) is scaled into copyRect,
                                        // which starts at the left edge, offsetY rows down.
                                        System.Drawing.Rectangle copyRect = new System.Drawing.Rectangle(0, offsetY, sdx, copyHeight);
                                        using (System.Drawing.Brush wBr = new System.Drawing.SolidBrush(System.Drawing.Color.White))
                                        {
                                            g.op_MemberSelection().FillRectangle(wBr, destRect);
                                        }
                                        g.op_MemberSelection().DrawImage(fusedBmp_.@get(), copyRect, srcRect, System.Drawing.GraphicsUnit.Pixel);
                                    }
                                    g.reset(null);
                                    fusedBmp_.reset(resizedFusedBmp_.release());
                                }
                                finally
                                {
                                    g.Dispose();
                                }
                            }
                            finally
                            {
                                resizedFusedBmp_.Dispose();
                            }
                        }
                        int bmpWidth = fusedBmp_.op_MemberSelection().Width;
                        int bmpHeight = fusedBmp_.op_MemberSelection().Height;
                        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bmpWidth, bmpHeight);
                        System.Drawing.Imaging.BitmapData bmp = fusedBmp_.op_MemberSelection().LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, fusedBmp_.op_MemberSelection().PixelFormat);
                        // Same hand-off as in IRImageRomulus: pointer, stride, and stride times
                        // height bytes, passed only for a positive stride.
                        if (bmp.Stride > 0)
                        {
                            unsafe
                            {
                                void* Base = bmp.Scan0.ToPointer();
                                uint bcount = (uint)(System.Math.Abs(bmp.Stride) * bmpHeight);
                                tid_.SetThumbnailImageBlobPtr(Base, (uint)System.Math.Abs(bmp.Stride), bcount);
                            }
                        }
                        // Unlocked before the stride check, so a non-positive stride still leaves
                        // the bitmap unlocked when the exception is thrown.
                        fusedBmp_.op_MemberSelection().UnlockBits(bmp);
                        if (bmp.Stride <= 0)
                        {
                            throw new System.NotSupportedException("");
                        }
                    }
                    finally
                    {
                        fusedBmp_.Dispose();
                    }
                }
                System.GC.KeepAlive(this);
            }
        }
    }
    
    /// <summary>
    /// Movie class with FlexCam markers, base audio helpers and no thumbnail removal. It exposes
    /// itself as MovieObject and prepares one frame's segments in the loader through CleanupIS2. On
    /// disposal it frees its movie object before the base.
    /// </summary>
    sealed class IRMovieObjectRomulus : IRMovieObjectISI
    {
        internal IRMovieObjectRomulus(Selmetra.Thermography.IRAccess1.IRFileExObject_internal irFile, Selmetra.Thermography.IRImage.IRMovieObjectBase imageObj, Selmetra.Thermography.IRAccess1.IRBitmapGenerationSettings bmpGenerationSettings, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool irCameraBehaviorMode)
            : base(irFile, imageObj, bmpGenerationSettings, irCameraBehaviorMode)
        {
            try
            {
                this.InitMarkers_FlexCam();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }
    
        public override Selmetra.Thermography.AudioLib.AudioDataStream AudioAnnotation
        {
            get
            {
                return this.GetAudioDataStream();
            }
            set
            {
                this.SetAudioDataStream(value);
            }
        }
    
        /// <summary>
        /// Returns this instance, not a separate wrapped object.
        /// </summary>
        public override object MovieObject
        {
            get
            {
                return this;
            }
        }
    
        /// <summary>
        /// Rebuilds the loader's single-frame segments for frameIndex. Segments of type 89 and 87
        /// must exist or IRAccessLibException is thrown; types 88 and 96 are optional. Each source
        /// segment used is marked in-memory-only.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public sealed override bool CleanupIS2(int frameIndex, System.Drawing.Bitmap visibleFrame)
        {
            Selmetra.Thermography.IS2.IS2Loader loader = this._imageObj.GetLoader();
            // Each delete or add call overwrites this value, so the return reflects only the last
            // one that ran. It is true when none ran.
            int getSegmentResult = 0;
            // With no visible frame, the type 89 and type 24 segments are left untouched.
            if (null != visibleFrame)
            {
                int visSegIdx = loader.FindFirstSegmentOfType((Selmetra.Thermography.IS2.SegmentType)89);
                if (visSegIdx < 0)
                {
                    throw new IRAccessLibException();
                }
                Selmetra.Thermography.IS2.VideoVLDataSegment vvl = loader.GetVideoVLDataSegment(visSegIdx);
                int fLocSegIdx = loader.FindFirstSegmentOfType((Selmetra.Thermography.IS2.SegmentType)24);
                Selmetra.Thermography.IS2.RomulusVLDataSegment rsf;
                // The first existing type 24 segment is deleted before a new one is added and
                // filled from visibleFrame.
                if (fLocSegIdx >= 0)
                {
                    Selmetra.Thermography.IS2.RomulusVLDataSegment rsf0 = loader.GetRomulusVLDataSegment(fLocSegIdx);
                    getSegmentResult = loader.DeleteSegment(rsf0);
                }
                if (null != vvl)
                {
                    // The type 89 segment fills the new type 24 segment from visibleFrame and is
                    // then marked in-memory-only.
                    rsf = loader.AddRomulusVLDataSegment((Selmetra.Thermography.IS2.SegmentType)24, ref getSegmentResult);
                    vvl.SetupFrame(rsf, visibleFrame);
                    loader.MarkInMemoryOnly(visSegIdx, true);
                }
            }
            int fRamSegIdx = loader.FindFirstSegmentOfType((Selmetra.Thermography.IS2.SegmentType)87);
            if (fRamSegIdx < 0)
            {
                throw new IRAccessLibException();
            }
            Selmetra.Thermography.IS2.TDataSegment_Movie tdm = loader.GetTDataSegmentMovie(fRamSegIdx);
            if (null != tdm)
            {
                // Type 48 follows the same replace pattern: the first existing one is deleted, a
                // new one is added, and the type 87 movie segment fills it with temperature data
                // for frameIndex.
                int tdsSegIdx = loader.FindFirstSegmentOfType((Selmetra.Thermography.IS2.SegmentType)48);
                if (tdsSegIdx >= 0)
                {
                    Selmetra.Thermography.IS2.TDataSegment tds0 = loader.GetTDataSegment(tdsSegIdx);
                    getSegmentResult = loader.DeleteSegment(tds0);
                }
                Selmetra.Thermography.IS2.TDataSegment tds = loader.AddTDataSegment((Selmetra.Thermography.IS2.SegmentType)48, ref getSegmentResult);
                tdm.UpdateTemperatureDataSegment(tds, frameIndex);
                loader.MarkInMemoryOnly(fRamSegIdx, true);
            }
            int tccSegIdx = loader.FindFirstSegmentOfType((Selmetra.Thermography.IS2.SegmentType)88);
            if (tccSegIdx >= 0)
            {
                loader.MarkInMemoryOnly(tccSegIdx, true);
            }
            int fFccSegIdx = loader.FindFirstSegmentOfType((Selmetra.Thermography.IS2.SegmentType)96);
            if (fFccSegIdx >= 0)
            {
                // The type 96 segment selects its readings for frameIndex before being marked
                // in-memory-only.
                loader.GetRomulusFWCS(fFccSegIdx).SelectReadings(frameIndex, false);
                loader.MarkInMemoryOnly(fFccSegIdx, true);
            }
            System.GC.KeepAlive(this);
            return 0 == getSegmentResult;
        }
    
        protected sealed override void RemoveThumbnails()
        {
        }
    
        /// <summary>
        /// Follows the same steps as IRImageRomulus.UpdateThumbnails, including the pixel format
        /// check and the zero-to-128 pass. Only the GetFusedBitmap call differs, taking 0 first and
        /// then -1, -1.
        /// </summary>
        protected sealed override void UpdateThumbnails([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool persistingToDisk)
        {
            if (persistingToDisk)
            {
                Selmetra.Thermography.IRData.IThumbnailImageData tid_ = Selmetra.Thermography.IRData.IIRDataServices.GetTIDeviceSideThumbnailData(this._loader, true);
                if (null != tid_)
                {
                    SmartHandles.BitmapHandle fusedBmp_ = new SmartHandles.BitmapHandle();
                    try
                    {
                        int origWidth = tid_.GetThumbnailImageWidth();
                        int origHeight = tid_.GetThumbnailImageHeight();
                        fusedBmp_.reset(this.GetFusedBitmap(0, -1, -1, this.BlendingLevel, this.PIPMode, Selmetra.Thermography.IRData.IThumbnailImageDataHelpers.GetPixelFormat(tid_), System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor, 0F));
                        int destWidth = fusedBmp_.op_MemberSelection().Width;
                        int destHeight = fusedBmp_.op_MemberSelection().Height;
                        if ((origWidth != destWidth) || (origHeight != destHeight) || (fusedBmp_.op_MemberSelection().PixelFormat != Selmetra.Thermography.IRData.IThumbnailImageDataHelpers.GetPixelFormat(tid_)))
                        {
                            SmartHandles.BitmapHandle resizedFusedBmp_ = new SmartHandles.BitmapHandle();
                            try
                            {
                                try
                                {
                                    resizedFusedBmp_.reset(new System.Drawing.Bitmap(origWidth, origHeight, Selmetra.Thermography.IRData.IThumbnailImageDataHelpers.GetPixelFormat(tid_)));
                                }
                                catch (System.OutOfMemoryException)
                                {
                                    resizedFusedBmp_.reset(null);
                                }
                                SmartHandles.GraphicsHandle g = new SmartHandles.GraphicsHandle();
                                try
                                {
                                    g.reset(System.Drawing.Graphics.FromImage(resizedFusedBmp_.@get()));
                                    if (null != g.op_MemberSelection())
                                    {
                                        int sdx = System.Math.Min(origWidth, destWidth);
                                        int sdy = System.Math.Min(origHeight, destHeight);
                                        System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(0, 0, origWidth, origHeight);
                                        System.Drawing.Rectangle srcRect = new System.Drawing.Rectangle(0, 0, destWidth, destHeight);
                                        System.Drawing.Rectangle copyRect = new System.Drawing.Rectangle(0, 0, sdx, sdy);
                                        using (System.Drawing.Brush wBr = new System.Drawing.SolidBrush(System.Drawing.Color.White))
                                        {
                                            g.op_MemberSelection().FillRectangle(wBr, destRect);
                                        }
                                        g.op_MemberSelection().DrawImage(fusedBmp_.@get(), copyRect, srcRect, System.Drawing.GraphicsUnit.Pixel);
                                    }
                                    g.reset(null);
                                    fusedBmp_.reset(resizedFusedBmp_.release());
                                }
                                finally
                                {
                                    g.Dispose();
                                }
                            }
                            finally
                            {
                                resizedFusedBmp_.Dispose();
                            }
                        }
                        int bmpWidth = fusedBmp_.op_MemberSelection().Width;
                        int bmpHeight = fusedBmp_.op_MemberSelection().Height;
                        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bmpWidth, bmpHeight);
                        System.Drawing.Imaging.BitmapData bmp = fusedBmp_.op_MemberSelection().LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, fusedBmp_.op_MemberSelection().PixelFormat);
                        // Same 16-bit walk as in the image class: each zero word in each row
                        // becomes 128.
                        for (int index1 = 0; index1 < bmp.Height; ++index1)
                        {
                            unsafe
                            {
                                ushort* maps = (ushort*)((byte*)bmp.Scan0.ToPointer() + bmp.Stride * index1);
                                for (int index2 = 0; index2 < bmp.Width; ++index2)
                                {
                                    if ((*maps) == 0)
                                    {
                                        *((short*)maps) = 128;
                                    }
                                    ++maps;
                                }
                            }
                        }
                        if (bmp.Stride > 0)
                        {
                            unsafe
                            {
                                void* Base = bmp.Scan0.ToPointer();
                                uint bcount = (uint)(System.Math.Abs(bmp.Stride) * bmpHeight);
                                tid_.SetThumbnailImageBlobPtr(Base, (uint)System.Math.Abs(bmp.Stride), bcount);
                            }
                        }
                        fusedBmp_.op_MemberSelection().UnlockBits(bmp);
                        // Thrown only after unlocking, for a non-positive stride, in which case no
                        // block was handed to the thumbnail.
                        if (bmp.Stride <= 0)
                        {
                            throw new System.NotSupportedException("");
                        }
                    }
                    finally
                    {
                        fusedBmp_.Dispose();
                    }
                }
                System.GC.KeepAlive(this);
            }
        }
    
        /// <summary>
        /// The disposing path frees the movie object first and runs base.Dispose(true) in finally,
        /// so the base is released even if that step throws. The false path goes straight to the
        /// base.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected sealed override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    this.DestroyMovieObject();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    
        /// <summary>
        /// Has no body, so the disposing path adds nothing beyond base.Dispose(true).
        /// </summary>
        void DestroyMovieObject()
        {
        }
    }
}
