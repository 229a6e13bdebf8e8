/*
 * Holds a temperature color-alarm setting that is stored as a fixed 25-byte segment.
 * LoadFromTopLevelData parses such a buffer into the fields, and GetSerializedSegmentData writes
 * the fields back in the same layout. The Read/Write accessors of ITempAlarmData read and change
 * the fields in between. Loading and saving are not exact mirrors: a load forces the absolute flag
 * and both relative enables to true, and a save reorders the two absolute limits. The isotherm
 * mode and color exist only in memory.
 */
using System;
using System.Runtime.InteropServices;
using SmartHandles;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport1;
using Selmetra.Thermography.IRData;
namespace Selmetra.Thermography.IS2
{
    internal partial class ImageColorAlarm : DataSegment, ITempAlarmData
    {
        /// <summary>
        /// These fields mirror the 25-byte record. Only the enable flag, range sense and absolute
        /// cold/hot limits have accessors; the relative limits and m_absoluteLimit travel only
        /// through load and save.
        /// </summary>
        protected bool m_enabled;
        protected bool m_insideRange;
        protected bool m_absoluteLimit;
        protected bool m_flashAlarm;
        protected bool m_enableHotLimitAbsolute;
        protected bool m_enableColdLimitAbsolute;
        protected float m_hotLimitAbsolute;
        protected float m_coldLimitAbsolute;
        protected bool m_enableHotLimitRelative;
        protected bool m_enableColdLimitRelative;
        protected float m_hotLimitRelative;
        protected float m_coldLimitRelative;

        /// <summary>
        /// The isotherm flag and color are not part of the 25-byte record; they are set and read
        /// only through the accessors below.
        /// </summary>
        protected bool m_isothermMode;

        protected UInt32 m_isothermModeColor;

        /// <summary>
        /// The size is 25 whatever fileOffset is, matching the bytes written by
        /// GetSerializedSegmentData and the value of GetMinSegmentSize.
        /// </summary>
        public override Int32 GetSegmentSize(Int32 fileOffset)
        {
            GC.KeepAlive(this);
            return 25;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsInitialized()
        {
            return true;
        }

        public override SegmentType GetSegmentType()
        {
            return SegmentType.SEGMENT_COLORALARM;
        }

        /// <summary>
        /// This segment offers no data interface object, so callers receive null.
        /// </summary>
        public override IIRRelatedData GetDataInterface()
        {
            return null;
        }

        /// <summary>
        /// Layout: bytes 0 and 3 must be 1, bytes 1, 2 and 4 are flags, byte 5 enables the cold
        /// limit and byte 7 the hot limit. Floats follow at offsets 9, 13, 17 and 21: cold
        /// absolute, cold relative, hot absolute, hot relative. The method returns 25 on success,
        /// or -1 with err 13.
        /// </summary>
        public override unsafe int LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload, ref int err)
        {
            byte* buffer = (byte*)data.op_MemberSelection().GetMemoryPtrDirect();
            int size = (int)data.op_MemberSelection().GetNumAllocatedBytes();
            // Buffers longer than 25 bytes are accepted, but only the first 25 bytes are read.
            if (size > 0 && size >= 25)
            {
                if (buffer[0] != 1)
                {
                    err = 13;
                    return -1;
                }
                // A flag counts as set only when its byte is exactly 1, so a value such as 2 reads
                // as false.
                bool enabled = buffer[1] == 1;
                bool insideRange = buffer[2] == 1;
                if (buffer[3] != 1)
                {
                    err = 13;
                    return -1;
                }
                bool flashAlarm = buffer[4] == 1;
                bool enableColdLimit = buffer[5] == 1;
                bool enableHotLimit = buffer[7] == 1;
                float coldLimitAbsolute = m_loader.GetDataSerializer().FloatFromBuffer(buffer, 9);
                float coldLimitRelative = m_loader.GetDataSerializer().FloatFromBuffer(buffer, 13);
                float hotLimitAbsolute = m_loader.GetDataSerializer().FloatFromBuffer(buffer, 17);
                float hotLimitRelative = m_loader.GetDataSerializer().FloatFromBuffer(buffer, 21);
                // Fields are assigned only after every check passes, so a rejected buffer leaves
                // the previous state untouched.
                m_segmentVersion = 1u;
                m_enabled = enabled;
                m_insideRange = insideRange;
                // Bytes 6 and 8 are never read; m_absoluteLimit and both relative enables become
                // true on every load.
                m_absoluteLimit = true;
                m_flashAlarm = flashAlarm;
                m_enableHotLimitAbsolute = enableHotLimit;
                m_enableColdLimitAbsolute = enableColdLimit;
                m_hotLimitAbsolute = hotLimitAbsolute;
                m_coldLimitAbsolute = coldLimitAbsolute;
                m_enableHotLimitRelative = true;
                m_enableColdLimitRelative = true;
                m_hotLimitRelative = hotLimitRelative;
                m_coldLimitRelative = coldLimitRelative;
                err = 0;
                return 25;
            }
            err = 13;
            GC.KeepAlive(this);
            return -1;
        }

        /// <summary>
        /// Fills a block from AllocateMemForSerialization with the 25-byte layout. If allocation
        /// sets err, it returns null and leaves err as it is.
        /// </summary>
        public override unsafe MemoryBlock GetSerializedSegmentData(int fileOffset, ref int err)
        {
            using (MemoryBlockHandle block = new MemoryBlockHandle(AllocateMemForSerialization(fileOffset, ref err)))
            {
                if (err != 0)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                // Example: enabled with both limits off writes byte 1 as 0 but bytes 5 and 7 as 1.
                // A reload of that record therefore gives a disabled alarm with both limits
                // enabled.
                bool alarmActive = m_enabled && (m_enableColdLimitAbsolute || m_enableHotLimitAbsolute);
                byte* ptr = (byte*)block.op_MemberSelection().GetMemoryPtrDirect();
                ptr[0] = 1;
                ptr[1] = (byte)(alarmActive ? 1 : 0);
                ptr[2] = (byte)(m_insideRange ? 1 : 0);
                ptr[3] = (byte)(m_absoluteLimit ? 1 : 0);
                ptr[4] = (byte)(m_flashAlarm ? 1 : 0);
                if (m_enabled && !alarmActive)
                {
                    ptr[5] = 1;
                }
                else
                {
                    ptr[5] = (byte)(m_enableColdLimitAbsolute ? 1 : 0);
                }
                ptr[6] = (byte)(m_enableColdLimitRelative ? 1 : 0);
                if (m_enabled && !alarmActive)
                {
                    ptr[7] = 1;
                }
                else
                {
                    ptr[7] = (byte)(m_enableHotLimitAbsolute ? 1 : 0);
                }
                ptr[8] = (byte)(m_enableHotLimitRelative ? 1 : 0);
                // The limits are ordered on write. Cold 40 and hot 20 are stored as 20 at offset 9
                // and 40 at offset 17, so a reload yields cold 20 and hot 40.
                m_loader.GetDataSerializer().FloatToBuffer(ptr, 9, System.Math.Min(m_coldLimitAbsolute, m_hotLimitAbsolute));
                m_loader.GetDataSerializer().FloatToBuffer(ptr, 13, m_coldLimitRelative);
                m_loader.GetDataSerializer().FloatToBuffer(ptr, 17, System.Math.Max(m_coldLimitAbsolute, m_hotLimitAbsolute));
                m_loader.GetDataSerializer().FloatToBuffer(ptr, 21, m_hotLimitRelative);
                MemoryBlock result = block.release();
                GC.KeepAlive(this);
                return result;
            }
        }

        public virtual bool ReadTempAlarmEnabledField()
        {
            return m_enabled;
        }

        public virtual void WriteTempAlarmEnabledField([MarshalAs(UnmanagedType.U1)] bool enabled)
        {
            m_enabled = enabled;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ReadTempAlarmRangeInvertedField()
        {
            // Returns true when m_insideRange is false. WriteTempAlarmRangeInvertedField stores
            // the negation back, so the pair round-trips.
            return (byte)((!m_insideRange) ? 1u : 0u) != 0;
        }

        public virtual void WriteTempAlarmRangeInvertedField([MarshalAs(UnmanagedType.U1)] bool invertedRange)
        {
            m_insideRange = !invertedRange;
        }

        /// <summary>
        /// The min/max range accessors map only to the cold/hot absolute limits; the relative
        /// limits have no accessor.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ReadTempAlarmRangeMinEnabledField()
        {
            return m_enableColdLimitAbsolute;
        }

        public virtual void WriteTempAlarmRangeMinEnabledField([MarshalAs(UnmanagedType.U1)] bool minRangeEnabled)
        {
            m_enableColdLimitAbsolute = minRangeEnabled;
        }

        public virtual float ReadTempAlarmRangeMinTempCField()
        {
            return m_coldLimitAbsolute;
        }

        public virtual void WriteTempAlarmRangeMinTempCField(float rangeMinTempC)
        {
            m_coldLimitAbsolute = rangeMinTempC;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ReadTempAlarmRangeMaxEnabledField()
        {
            return m_enableHotLimitAbsolute;
        }

        public virtual void WriteTempAlarmRangeMaxEnabledField([MarshalAs(UnmanagedType.U1)] bool maxRangeEnabled)
        {
            m_enableHotLimitAbsolute = maxRangeEnabled;
        }

        public virtual float ReadTempAlarmRangeMaxTempCField()
        {
            return m_hotLimitAbsolute;
        }

        public virtual void WriteTempAlarmRangeMaxTempCField(float rangeMaxTempC)
        {
            m_hotLimitAbsolute = rangeMaxTempC;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ReadIsothermModeField()
        {
            return m_isothermMode;
        }

        public virtual void WriteIsothermModeField([MarshalAs(UnmanagedType.U1)] bool isothermModeFlag)
        {
            m_isothermMode = isothermModeFlag;
        }

        /// <summary>
        /// Only the low 24 bits are kept on write and returned on read, so 0xFF112233 becomes
        /// 0x112233.
        /// </summary>
        public virtual uint ReadIsothermModeColorRGB32()
        {
            return m_isothermModeColor & 0xFFFFFF;
        }

        public virtual void WriteIsothermModeColorRGB32(uint isothermModeColorRGB32)
        {
            m_isothermModeColor = isothermModeColorRGB32 & 0xFFFFFF;
        }

        /// <summary>
        /// Equal to GetSegmentSize; both must change together if the layout grows.
        /// </summary>
        protected static int GetMinSegmentSize()
        {
            return 25;
        }
    }
}
