/*
 * Marker segments store one annotation on a thermal image: its emissivity, background temperature,
 * visibility flag, label and shape coordinates. They also turn that state into the byte layout
 * written to the file. The abstract IRMarkerSegment holds the state that every marker shares,
 * checks values in its setters, picks the byte-order serializer and builds concrete markers from a
 * SegmentType in CreateIRMarkerSegment. Each concrete marker reports its size as fixed fields plus
 * label bytes plus configuration data. Its GetSerializedSegmentData fills a buffer from
 * AllocateMemForSerialization in a fixed order: visibility byte, two floats, label, coordinates,
 * then configuration data. The overrides in the concrete classes read and write the same protected
 * fields as the base, so a value set through either path serializes the same way.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Selmetra.Thermography.LibSupport1;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
using System.Drawing;

namespace Selmetra.Thermography.IS2
{
    #region IRMarkerSegment
    internal abstract partial class IRMarkerSegment : DataSegmentWithConfiguration, IIRMarkerSetup
    {
        #region data_members
        /// <summary>
        /// Stored as given by SetEmissivity, with no range check, and written as a 4-byte float at
        /// offset 1, right after the visibility byte.
        /// </summary>
        protected Single m_Emissivity;
        /// <summary>
        /// Only values that pass TempHelpers.IsValidTempC reach this field through SetBgTempC;
        /// serialized as the second float, at offset 5.
        /// </summary>
        protected Single m_BgTempC;           //(BackGround temp for Emissivity correction.)
        /// <summary>
        /// Serialized as the segment's first byte: 1 when visible, 0 otherwise.
        /// </summary>
        protected Boolean m_Visible;
        /// <summary>
        /// Null means no label: GetLabel then reports an empty string and
        /// GetSizeBytesRequiredForLabel counts 0 bytes. Dispose releases this handle after the base
        /// class.
        /// </summary>
        protected readonly SmartHandles.StringHandle m_MarkerLabel;
        #endregion

        #region helpers
        /// <summary>
        /// Each concrete marker returns its own fixed SegmentType here; GetMarkerType exposes the
        /// same value as an integer.
        /// </summary>
        public abstract SegmentType GetRadiometricAnnotationType();
        /// <summary>
        /// Chooses the byte order for every multi-byte field. TI_FAMILY_DM642 devices always get
        /// the shared big-endian serializer, and any other family gets whatever the loader
        /// supplies. Serialization calls this once per field, so all fields of one segment share an
        /// order only while the loader's answer stays the same.
        /// </summary>
        protected override DataSerializer GetImageTypeSpecificSerializer()
        {
            if (m_loader.GetDetectedTIDeviceFamily() == Selmetra.Thermography.IRAccess.TI_FAMILY.TI_FAMILY_DM642)
            {
                // GC.KeepAlive keeps this object reachable up to this point; the same call before
                // each return below serves the same purpose.
                GC.KeepAlive(this);
                return DataSerializer.bigEndianDataSerializer;
            }

            var imageTypeSpecificSerializer = m_loader.GetDataSerializer();
            GC.KeepAlive(this);
            return imageTypeSpecificSerializer;
        }
        /// <summary>
        /// Byte count of a concrete marker's fixed fields, excluding label characters and
        /// configuration data.
        /// </summary>
        protected abstract Int32  GetMinSegmentSize();
        #endregion

        #region DataSegment//Generalized segment access

        /// <summary>
        /// The abstract base contributes no bytes; concrete markers override this with fixed size
        /// plus label plus configuration data.
        /// </summary>
        public override Int32 GetSegmentSize(Int32 fileOffset)
        {
            
            return 0;
        }
        #endregion

        #region IIRDataSegment_impl
        public override IConfigDataContainerIRData  GetConfigData() 
        {
            return base.GetConfigData();
        }
        #endregion

        #region IIRMarkerSetup
        public virtual Single   GetEmissivity()
        {
            return m_Emissivity;
        }
        /// <summary>
        /// Accepts any value and always reports success (0).
        /// </summary>
        public virtual Int32    SetEmissivity(Single em)
        {
            m_Emissivity =  em;
            return 0;
        }
        
        public virtual Single   GetBgTempC()
         {
            return m_BgTempC;
        }
        /// <summary>
        /// A temperature that fails TempHelpers.IsValidTempC returns error code 13 and leaves the
        /// stored value unchanged; a stored value returns 0.
        /// </summary>
        public virtual Int32    SetBgTempC(Single bgTempC)
        {

            if(TempHelpers.IsValidTempC(bgTempC) == false)
            {
                GC.KeepAlive(this);
                return 13;
            }
                
            m_BgTempC    =   bgTempC;
            return 0;
        }
        
        
        /// <summary>
        /// U1 marshals the Boolean as a single byte when this is called across an interop boundary.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean  GetVisible()
        {
            return m_Visible;
        }
        public virtual void     SetVisible([MarshalAs(UnmanagedType.U1)]Boolean visible)
        {
            m_Visible =  visible;
        }

        /// <summary>
        /// Casts the SegmentType from GetRadiometricAnnotationType to Int32, so a point marker
        /// yields the numeric value of ST_IRPOINT_MARKER.
        /// </summary>
        public virtual Int32     GetMarkerType()
        {
            return (Int32)GetRadiometricAnnotationType();
        }
        public virtual String   GetLabel()
        {
            var label = m_MarkerLabel.get();
    
            // A null label becomes String.Empty, so callers never receive null.
            var returnValue = label ==null?String.Empty:label;
            GC.KeepAlive(this);
            return returnValue;
        }

        /// <summary>
        /// Null clears the label and succeeds. Otherwise the text goes through
        /// Module1.CheckMarkerLabelLength, which returns either the string to store or null with
        /// err set; on null, err is returned and the previous label stays.
        /// </summary>
        public virtual Int32    SetLabel(String label)
        {
            if(label == null)
            {
                m_MarkerLabel.reset(null);
                GC.KeepAlive(this);
                return 0; // totally okay. null indicates nothing set
            }

            int         labelLen = 0;
            int         err = 0;
            // What gets stored is the string this call returns, not the argument itself.
            var tempLabel = Module1.CheckMarkerLabelLength(label, ref labelLen, ref err);
            if(tempLabel == null)
            {
               GC.KeepAlive(this);
               return err;
            }
            m_MarkerLabel.reset(tempLabel);
            GC.KeepAlive(this);
            return 0;
        }

        /////////////////////
        // Synthetic static //
        /////////////////////

        public static IRMarkerSegment   CreateIRMarkerSegment(SegmentType st, DemandLoad_Interface loader, ref int err)
        {
            // An unknown type sets err -2005 and returns null before the handle is touched. A
            // constructor that throws OutOfMemoryException leaves the handle empty, which gives
            // err 8 and null. Success gives err 0.
            using (var newObj = new SmartHandles.MarkerSegmentHandle())
            {
                // Each case builds its marker inside try, so only OutOfMemoryException is
                // absorbed; any other exception from a constructor propagates to the caller.
                switch(st)
                {
                    case SegmentType.ST_IRPOINT_MARKER:      
                        try
                        {
                            newObj.reset(new PointMarkerSegment(loader));
                            break;
                        }//case IRMARKER_POINT
                        catch (OutOfMemoryException) { newObj.reset(null); }
                        break;

                    case SegmentType.ST_IRRECT_MARKER:      
                        try
                        {
                            newObj.reset(new RectMarkerSegment(loader));
                            break;
                        }//case IRMARKER_RECT
                        catch (OutOfMemoryException) { newObj.reset(null); }
                        break;

                    case SegmentType.ST_IRLINE_MARKER:      
                        try
                        {                    
                            newObj.reset(new LineMarkerSegment(loader));
                            break;
                        }//case IRMARKER_LINE
                        catch (OutOfMemoryException) { newObj.reset(null); }
                        break;    

                    case SegmentType.ST_IRELLIPSE_MARKER:      
                        try
                        {                      
                              newObj.reset(new EllipseMarkerSegment(loader));
                            break;
                        }//case IRMARKER_ELLIPSE
                        catch (OutOfMemoryException) { newObj.reset(null); }
                        break;

                    case SegmentType.ST_IRPOLYGON_MARKER:      
                        try
                        {                
                            newObj.reset(new PolygonMarkerSegment(loader));
                            break;
                        }//case IRMARKER_POLYGON
                        catch (OutOfMemoryException)    { newObj.reset(null); }
                        break;

                    // Any SegmentType not listed above, such as a non-marker segment type, ends
                    // here with err -2005.
                    default:
                        err = -2005;
                        return null;
                }
            
             // The handle is empty only when a constructor threw OutOfMemoryException, which maps
             // to error 8.
             err = (newObj.get()!=null)?0:8;
             // release takes the new marker out of the handle before the using block disposes the
             // handle, handing ownership to the caller.
             return err == 0? newObj.release():null;
            }
        }
        #endregion
        #region const_utils
        /// <summary>
        /// Label text counts two bytes per character, so "Spot1" (5 characters) gives 10 bytes and
        /// no label gives 0. The length field itself is counted in GetMinSegmentSize.
        /// </summary>
        protected virtual int GetSizeBytesRequiredForLabel()
        {
            var labelSizeBytes = m_MarkerLabel.get()!=null?m_MarkerLabel.get().Length *2/* Bytesize.*/ :0;
            GC.KeepAlive(this);
            return labelSizeBytes;
        }
        #endregion

        /// <summary>
        /// An explicit dispose disposes the base first and then the label handle in a finally
        /// block, so the label is released even if the base dispose throws. The finalizer path
        /// (disposing false) runs only the base dispose.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            if (disposing)
            {
                try
                {
                    ;
                }
		        finally
                { 
			        try
                    {		
                        base.Dispose(true);
                    }
                    finally
                    {
                        m_MarkerLabel.Dispose();
                    }
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    };
#endregion

#region PointMarkerSegment
    
    /// <summary>
    /// Point marker: adds one 16-bit sensor coordinate pair to the shared marker state.
    /// </summary>
    internal class PointMarkerSegment : IRMarkerSegment, IIRPointMarkerSetup
    {
        #region data_members
        /// <summary>
        /// Both coordinates are 16-bit, so SetPointLocation narrows the int values of a Point.
        /// </summary>
        protected Int16 m_IRSensorX;  //!< x-position of the marked point
        protected Int16 m_IRSensorY;  //!< y-position of the marked point
        #endregion
        #region ctor
        public PointMarkerSegment(DemandLoad_Interface loader) : base(loader)
        {
            m_IRSensorX = 0;
            m_IRSensorY = 0;
        }
        #endregion

        #region DataSegment - Element read/write access + Optimizer
        ///////////////////////////////////////////////
        // Generallized data manipulation functions.
        ///////////////////////////////////////////////
        public override int GetSegmentSize(Int32 fileOffset)
        {
            // Adds fixed fields, label bytes and configuration data. For example, a 5-character
            // label and no configuration data give 19 + 10 = 29 bytes.
            var segmentSize = GetMinSegmentSize()+GetSizeBytesRequiredForLabel();
            return GetConfigDataSize() + segmentSize;
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean IsInitialized()
        {
            // Always true, so even a marker left at (0,0) with no label is treated as ready for
            // serialization.
            return true;
        }
        public override SegmentType GetSegmentType()
        {
            return SegmentType.ST_IRPOINT_MARKER;
        }

        /// <summary>
        /// Layout: visibility byte at 0, emissivity at 1, background temperature at 5, the label
        /// from 9, then X, Y and 2 zero bytes of padding, then configuration data if any. On any
        /// failure it returns null with err as set by the failing step, and the using block
        /// disposes the partly filled buffer. On success err is 0 and the buffer is released to the
        /// caller.
        /// </summary>
        public override unsafe MemoryBlock GetSerializedSegmentData(Int32 fileOffset, ref Int32 err)
        {
            using (var                  out_buffer      = new SmartHandles.MemoryBlockHandle(AllocateMemForSerialization(fileOffset, ref err)))
            {
		        // Allocation failure is reported through err, so err is checked here rather than
		        // the buffer.
		        if(err != 0)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                Int32                       bufferSize;
                Int32                       offset;
                void*                       rawBuffer;
                bufferSize                  = ((Int32)out_buffer.op_MemberSelection().GetNumAllocatedBytes());
                rawBuffer                   = out_buffer.op_MemberSelection().GetMemoryPtrDirect();
                // Written as a raw byte through the pointer, so byte order does not apply to it.
                var sensorOrientation       = m_Visible ? (Byte)1:(Byte)0;        
                *(SByte*)rawBuffer          =   (SByte)sensorOrientation;   offset=1;
                // Offsets advance by 4 per float, so emissivity occupies bytes 1–4 and the
                // background temperature bytes 5–8.
                var emissivity              =   m_Emissivity;               GetImageTypeSpecificSerializer().FloatToBuffer((Byte*)rawBuffer, offset, emissivity); offset = offset+4;
                var backGroundTempC         =   m_BgTempC;                  GetImageTypeSpecificSerializer().FloatToBuffer((Byte*)rawBuffer, offset, backGroundTempC);  offset = offset+4;

                var strLabel                = m_MarkerLabel;//Access existing property.
                // Writes the label from offset 9 as 2-byte characters in the serializer's byte
                // order, limited to the space left in the buffer. A negative result means failure
                // with err set; otherwise the result is the number of bytes written and moves
                // offset forward.
                var markerLabelStrLengthBytes = Module1.SerializeStringIntoBuffer( ((Byte*)rawBuffer + offset), bufferSize - offset, strLabel.get(), 2, GetImageTypeSpecificSerializer().IsLittleEndianSerializer(), true/*isCapacityLimited*/,  ref err);
		        if (markerLabelStrLengthBytes < 0)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                offset = offset + markerLabelStrLengthBytes;

            
                var xLocationOfPoint        = m_IRSensorX;                  GetImageTypeSpecificSerializer().S16ToBuffer((Byte*)rawBuffer,offset,xLocationOfPoint);     offset = offset+2;
                var yLocationOfPoint        = m_IRSensorY;                  GetImageTypeSpecificSerializer().S16ToBuffer((Byte*)rawBuffer,offset,yLocationOfPoint);     offset = offset+2;
                // Zero padding ends the fixed part; GetMinSegmentSize counts it as its last Int16.
                var padding                 = (UInt16)0;                    GetImageTypeSpecificSerializer().U16ToBuffer((Byte*)rawBuffer,offset,padding);              offset = offset+2;
                // Configuration data follows directly after the padding and is skipped when
                // GetConfigDataSize is 0, matching what GetSegmentSize added.
                if(GetConfigDataSize() > 0)
                {
                    // The label byte-count variable is reused here for the configuration
                    // serializer's result; a negative value means failure.
                    markerLabelStrLengthBytes= m_ConfigData.op_MemberSelection().SerializeIntoBuffer(GetImageTypeSpecificSerializer(), ((Byte*)rawBuffer+offset), bufferSize - offset, ref err);
                    if(markerLabelStrLengthBytes<0)
                    {
                        GC.KeepAlive(this);
                        return null;
                    }
                }
                // Success always reports err 0, whatever value earlier steps left in it.
                err = 0;
                var tempRelease =out_buffer.release();
                GC.KeepAlive(this);

                return tempRelease;
            }
        }   

        #endregion
        #region IIRDataSegment_impl
        public override IConfigDataContainerIRData  GetConfigData() 
        {
            return base.GetConfigData();
        }

        #endregion     
        #region IRMarkerSegment_impl
        public override Single   GetEmissivity()
        {
            return m_Emissivity;
        }
        public override Int32    SetEmissivity(Single em)
        {
            m_Emissivity =  em;
            return 0;
        }
        
        public override Single   GetBgTempC()
         {
            return m_BgTempC;
        }
        /// <summary>
        /// Delegates so the base's IsValidTempC check and error code 13 still apply.
        /// </summary>
        public override Int32    SetBgTempC(Single bgTempC)
        {
            return base.SetBgTempC(bgTempC);
        }
        
        
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean  GetVisible()
        {
            return m_Visible;
        }
        public override void     SetVisible([MarshalAs(UnmanagedType.U1)]Boolean visible)
        {
            m_Visible =  visible;
        }

        
        public override Int32     GetMarkerType()
        {
            return (Int32)GetRadiometricAnnotationType();
        }
        public override String   GetLabel()
        {
            return base.GetLabel();
        }

        public override Int32    SetLabel(String label)
        {            
            return base.SetLabel(label);
        }
        
        public override SegmentType   GetRadiometricAnnotationType() {return SegmentType.ST_IRPOINT_MARKER;}
        #endregion

        #region  IIRPointMarkerSetup
        
        /// <summary>
        /// Widens the stored Int16 coordinates into a Point.
        /// </summary>
        public virtual Point  GetPointLocation()
        {
            var retVal= new Point(m_IRSensorX,m_IRSensorY);
            GC.KeepAlive(this);
            return retVal;
        }
        /// <summary>
        /// The Int16 casts keep only the low 16 bits in the default unchecked context, so X = 40000
        /// is stored as -25536.
        /// </summary>
        public virtual void   SetPointLocation(Point pt)
        {
            m_IRSensorX = (Int16)(pt.X);
            m_IRSensorY = (Int16)(pt.Y);
            GC.KeepAlive(this);
        }
        #endregion

        ////////////////////////////////
        // const & utils
        ////////////////////////////////
        protected  override Int32  GetMinSegmentSize()
        {
            // Sums to 1+4+4+2+2+2+2+2 = 19 bytes of fixed fields; GetSegmentSize adds label
            // characters and configuration data on top.
            return sizeof(Byte)         //ActLikeLine
                +sizeof(Single)         //Emissivity 
                +sizeof(Single)         //BGEmissivity 
                +sizeof(UInt16)         //MarkerText length
                +sizeof(UInt16)
                +sizeof(Int16)          //IRSensorX
                +sizeof(Int16)          //IRSensorY
		        +sizeof(Int16)          //Padding to change MarkerTextLength to 4 bytes wide
		        ;
        }
        /// <summary>
        /// Same as GetSegmentSize without configuration data, for example 19 + 10 = 29 for a
        /// 5-character label.
        /// </summary>
        protected Int32  GetSegmentSizeBytes_v1()
        {
            return GetSizeBytesRequiredForLabel() +  GetMinSegmentSize();
        }

        /// <summary>
        /// An explicit dispose runs the base dispose with true inside finally, so the base, which
        /// also disposes the label handle, is always reached; the finalizer path passes false.
        /// </summary>
        [HandleProcessCorruptedStateExceptions] 
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        
        {
            if (disposing)
            {
                try
                {
                    m_IRSensorX = 42;
		            ;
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
    };
#endregion

#region LineMarkerSegment
    
    /// <summary>
    /// Line marker: adds a start and an end sensor coordinate pair, each 16-bit, to the shared
    /// marker state.
    /// </summary>
    internal class LineMarkerSegment : IRMarkerSegment, IIRLineMarkerSetup
    {
        #region data_members
        protected Int16 m_IRSensorX1; //!< x-position of the start point
        protected Int16 m_IRSensorY1; //!< y-position of the start point
        protected Int16 m_IRSensorX2; //!< x-position of the end point
        protected Int16 m_IRSensorY2; //!< y-position of the end point
        #endregion
        #region ctor
        public LineMarkerSegment(DemandLoad_Interface loader) : base(loader)
        {
            // A new line marker starts and ends at (0,0) until SetStartLocation and SetEndLocation
            // are called.
            m_IRSensorX1 = 0;
            m_IRSensorY1 = 0;
            m_IRSensorX2 = 0;
            m_IRSensorY2 = 0;
        }
        #endregion

        #region DataSegment - Element read/write access + Optimizer
        ///////////////////////////////////////////////
        // Generallized data manipulation functions.
        ///////////////////////////////////////////////
        public override Int32 GetSegmentSize(Int32 fileOffset)
        {
            // With no label and no configuration data this gives the 21 fixed bytes.
            var segmentSize = GetMinSegmentSize()+GetSizeBytesRequiredForLabel();
            return GetConfigDataSize() + segmentSize;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean IsInitialized()
        {
            // Always true, as for the point marker, so a zero-length line at (0,0) still
            // serializes.
            return true;
        }

        public override SegmentType GetSegmentType()
        {
            return SegmentType.ST_IRLINE_MARKER;
        }
        /// <summary>
        /// Same layout as the point marker up to and including the label. It is followed by X1, Y1,
        /// X2 and Y2 as four Int16 values with no padding, then configuration data if any. Failures
        /// return null with err set, and the buffer is disposed with the using block.
        /// </summary>
        public override unsafe MemoryBlock GetSerializedSegmentData(Int32 fileOffset, ref Int32 err)
        {
            using (var                   out_buffer  = new SmartHandles.MemoryBlockHandle(AllocateMemForSerialization(fileOffset, ref err)))
            {
		        if(err != 0)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                Int32                       bufferSize;
                Int32                       offset;
                void*                       rawBuffer;
                bufferSize              =   ((Int32)out_buffer.op_MemberSelection().GetNumAllocatedBytes());
                rawBuffer               =   out_buffer.op_MemberSelection().GetMemoryPtrDirect();
                var sensorOrientation   =   m_Visible?(Byte)1:(Byte)0;
                *(SByte*)rawBuffer      =   (SByte)sensorOrientation;   offset=1;
            
                var emissivity          =   m_Emissivity;     GetImageTypeSpecificSerializer().FloatToBuffer((Byte*)rawBuffer, offset, emissivity); offset = offset+4;
                var backGroundTempC     =   m_BgTempC;         GetImageTypeSpecificSerializer().FloatToBuffer((Byte*)rawBuffer, offset, backGroundTempC);  offset = offset+4;

                var strLabel            = m_MarkerLabel;   //Access existing property.
                // The label starts at offset 9; its returned byte count moves offset to the first
                // coordinate.
                var markerLabelStrLengthBytes = Module1.SerializeStringIntoBuffer( ((Byte*)rawBuffer + offset), bufferSize - offset, strLabel.get(), 2, GetImageTypeSpecificSerializer().IsLittleEndianSerializer(), true/*isCapacityLimited*/,  ref err);
                if (markerLabelStrLengthBytes < 0)
                  {
                    GC.KeepAlive(this);  
                    return null;
                }
                offset = offset + markerLabelStrLengthBytes;

                //expanded point...4 coordinates.
                var ptX1    =   m_IRSensorX1;   GetImageTypeSpecificSerializer().S16ToBuffer((Byte*)rawBuffer,offset,ptX1);  offset = offset+2;
                var ptY1    =   m_IRSensorY1;   GetImageTypeSpecificSerializer().S16ToBuffer((Byte*)rawBuffer,offset,ptY1);  offset = offset+2; 
                var ptX2    =   m_IRSensorX2;   GetImageTypeSpecificSerializer().S16ToBuffer((Byte*)rawBuffer,offset,ptX2);  offset = offset+2;
                var ptY2    =   m_IRSensorY2;   GetImageTypeSpecificSerializer().S16ToBuffer((Byte*)rawBuffer,offset,ptY2);  offset = offset+2;
                // Skipped when GetConfigDataSize is 0, matching the size reported by
                // GetSegmentSize.
                if(GetConfigDataSize() > 0)
                {
                    markerLabelStrLengthBytes= m_ConfigData.op_MemberSelection().SerializeIntoBuffer(GetImageTypeSpecificSerializer(), ((Byte*)rawBuffer+offset), bufferSize - offset, ref err);
                    if(markerLabelStrLengthBytes<0)
                    {
                        GC.KeepAlive(this);
                        return null;
                    }
                }
                // On success err is forced to 0 before the buffer leaves the handle.
                err = 0;
                var tempRelease =out_buffer.release();
                GC.KeepAlive(this);
                return tempRelease;
            }

        }
        #endregion

        #region IIRDataSegment_impl
        public override IConfigDataContainerIRData  GetConfigData() 
        {
            return base.GetConfigData();
        }

        #endregion   

        #region IRMarkerSegment_impl
        public override Single   GetEmissivity()
        {
            return m_Emissivity;
        }
        public override Int32    SetEmissivity(Single em)
        {
            m_Emissivity =  em;
            return 0;
        }
        
        public override Single   GetBgTempC()
         {
            return m_BgTempC;
        }
        public override Int32    SetBgTempC(Single bgTempC)
        {
            // Delegates so the base's temperature check and error code 13 still apply.
            return base.SetBgTempC(bgTempC);
        }
        
        
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean  GetVisible()
        {
            return m_Visible;
        }
        public override void     SetVisible([MarshalAs(UnmanagedType.U1)]Boolean visible)
        {
            m_Visible =  visible;
        }

        
        public override Int32     GetMarkerType()
        {
            return (Int32)GetRadiometricAnnotationType();
        }
        public override String   GetLabel()
        {
            return base.GetLabel();
        }

        public override Int32    SetLabel(String label)
        {            
            return base.SetLabel(label);
        }
        
        public override SegmentType   GetRadiometricAnnotationType() {return SegmentType.ST_IRLINE_MARKER;}
        #endregion

        #region  IIRLineMarkerSetup
                                  
        public virtual Point  GetStartLocation()
        {
            var retVal   = new Point(m_IRSensorX1,m_IRSensorY1);
            GC.KeepAlive(this);
            return retVal;
        }

        public virtual void   SetStartLocation(Point start)
        {
            // The casts keep only the low 16 bits in the default unchecked context, so coordinates
            // outside -32768..32767 wrap.
            m_IRSensorX1 = (Int16)start.X;
            m_IRSensorY1 = (Int16)start.Y;
            GC.KeepAlive(this);
        }

        public virtual Point  GetEndLocation()
        {
            var retVal   = new Point(m_IRSensorX2,m_IRSensorY2);
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// Same narrowing as SetStartLocation applies to the end point.
        /// </summary>
        public virtual void   SetEndLocation(Point end)
        {
            m_IRSensorX2 = (Int16)end.X;
            m_IRSensorY2 = (Int16)end.Y;
            GC.KeepAlive(this);
            return;
        }

        #endregion

        ////////////////////////////////
        // const & utils
        ////////////////////////////////
        protected  override Int32  GetMinSegmentSize()
        {
            // Sums to 1+4+4+2+2+2+2+2+2 = 21 bytes of fixed fields: four coordinates and no
            // padding slot.
            return sizeof(Byte)         //ActLikeLine
                +sizeof(Single)         //Emissivity 
                +sizeof(Single)         //BGEmissivity 
                +sizeof(UInt16)         //MarkerText length
                +sizeof(UInt16)
                +sizeof(Int16)//Point X1
                +sizeof(Int16)//Point Y1
		        +sizeof(Int16)//Point X2
		        +sizeof(Int16)//Point Y2
		        ;
        }
        /// <summary>
        /// Same as GetSegmentSize without configuration data, for example 21 + 10 = 31 for a
        /// 5-character label.
        /// </summary>
        protected Int32  GetSegmentSizeBytes_v1()
        {
            return GetSizeBytesRequiredForLabel() +  GetMinSegmentSize();
        }

        /// <summary>
        /// An explicit dispose runs the base dispose with true in a finally block; the finalizer
        /// path passes false.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        
        {
            if (disposing)
            {
                try
                {
                    ;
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
    };
    #endregion


} //End of namespace
