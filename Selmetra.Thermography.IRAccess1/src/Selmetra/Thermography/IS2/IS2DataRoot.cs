/*
 * Abstract base for IS2 data holders. It declares the raw-data interface (pointer, size, copy and
 * restore, release, allocate) and builds on it bounds-checked field access, default load and
 * serialize routines, and host/proxy role tests. The role comes from the two links: host when
 * m_dataHost is this and m_dataProxy is not, proxy in the reverse case. Loading and serializing
 * call ChangeEndianess at fixed stages, and its default returns false, so a subclass must override
 * it for either routine to succeed.
 */
using Selmetra.Thermography.LibSupport1;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    internal abstract partial class IS2DataRoot : IDisposable
    {
        /// <summary>
        /// Both links start null, so a fresh object reports neither role.
        /// </summary>
        public IS2DataRoot m_dataHost;
        public IS2DataRoot m_dataProxy;

        public abstract unsafe byte* GetIS2DataPtr();

        public abstract uint GetIS2DataSizeBytes();

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool CreateIS2DataCopy();

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool RestoreIS2DataFromItsCopy([MarshalAs(UnmanagedType.U1)] bool freeDataCopy);

        public abstract void ReleaseIS2Data();

        public abstract unsafe void* AllocateIS2DataBlock(uint blockSizeBytes);

        protected IS2DataRoot()
        {
            m_dataHost = null;
            m_dataProxy = null;
        }

        /// <summary>
        /// Example: with both links null, or both pointing to this object, neither role test is
        /// true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool OperatesAsDataHost()
        {
            int isHost;
            if (m_dataHost == this && m_dataProxy != this)
                isHost = 1;
            else
                isHost = 0;
            return isHost != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool OperatesAsDataProxy()
        {
            int isProxy;
            if (m_dataHost != this && m_dataProxy == this)
                isProxy = 1;
            else
                isProxy = 0;
            return isProxy != 0;
        }

        public virtual int LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload, ref int err)
        {
            return LoadFromTopLevelSimpleIS2Data(data, reload, ref err);
        }

        public virtual int SerializeToFile(BufferedIO outStream, int outStreamOffset, ref int err)
        {
            return SerializeSimpleIS2Data(outStream, outStreamOffset, ref err);
        }

        /// <summary>
        /// byteOffset is an end position, so it may equal the size. Example: with 8 bytes of data,
        /// a 4-byte field at offset 4 checks offset 8 and is accepted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected unsafe bool IsValidIS2DataOffset(int byteOffset)
        {
            int valid;
            if (0 <= byteOffset && GetIS2DataPtr() != null && (uint)byteOffset <= GetIS2DataSizeBytes())
                valid = 1;
            else
                valid = 0;
            return valid != 0;
        }

        /// <summary>
        /// Returns defaultValue when the field's end lies outside the data. If fieldOffset + 4
        /// wraps to a negative int, the range test rejects it.
        /// </summary>
        protected unsafe uint ReadUInt32Field(int fieldOffset, uint defaultValue)
        {
            if (0 <= fieldOffset && IsValidIS2DataOffset(fieldOffset + 4))
                return (uint)*(int*)((nint)GetIS2DataPtr() + fieldOffset);
            return defaultValue;
        }

        protected unsafe string ExtractFixedLengthUnicodeString(int offset, int strLength)
        {
            return ExtractFixedLengthUnicodeString(GetIS2DataPtr(), offset, strLength);
        }

        /// <summary>
        /// err starts at 13 and becomes 0 only when both endian conversion and validation succeed;
        /// in that case the data size is returned. Otherwise the method returns -1 with err 13.
        /// With no data pointer or a size of 0 it returns -1 with err 5023.
        /// </summary>
        protected unsafe int LoadFromTopLevelSimpleIS2Data(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload, ref int err)
        {
            int size = (int)GetIS2DataSizeBytes();
            if (GetIS2DataPtr() != null && 0 < size)
            {
                err = 13;
                if (ChangeEndianess(IO_STAGE.Nested) && IsLoadedDataValid())
                    err = 0;
                else if (err != 0)
                    return -1;
                return size;
            }
            err = 5023;
            return -1;
        }

        /// <summary>
        /// err is preset to 5023 for the no-data case. If the first conversion stage fails, the
        /// method returns -1 with that code. The Serialize2 stage runs after the write whether or
        /// not the write succeeded, and the write result decides the return value.
        /// </summary>
        protected unsafe int SerializeSimpleIS2Data(BufferedIO outStream, int outStreamOffset, ref int err)
        {
            int size = (int)GetIS2DataSizeBytes();
            err = 5023;
            if (GetIS2DataPtr() != null && 0 < size)
            {
                if (!ChangeEndianess(IO_STAGE.Serialize))
                    return -1;
                err = outStream.Write(GetIS2DataPtr(), size, outStreamOffset, true);
                ChangeEndianess(IO_STAGE.Serialize2);
                return err != 0 ? -1 : size;
            }
            return -1;
        }

        /// <summary>
        /// Layout used here: the version is in the first 4 bytes and the size in the next 4. Each
        /// reads as 0 when the data is too short.
        /// </summary>
        protected virtual unsafe uint GetIS2DataEmbeddedVersion()
        {
            return IsValidIS2DataOffset(4) ? *(uint*)GetIS2DataPtr() : 0U;
        }

        protected virtual unsafe uint GetIS2DataEmbeddedSize()
        {
            return IsValidIS2DataOffset(8) ? *(uint*)((nint)GetIS2DataPtr() + 4) : 0U;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool ChangeEndianess(IO_STAGE ioStage)
        {
            return false;
        }

        /// <summary>
        /// A host with a proxy answers through the proxy; a proxy, or an object with no role, gets
        /// false unless a subclass overrides this.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool IsLoadedDataValid()
        {
            if (OperatesAsDataHost())
            {
                IS2DataRoot dataProxy = m_dataProxy;
                if (dataProxy != null)
                {
                    bool valid = dataProxy.IsLoadedDataValid();
                    GC.KeepAlive(this);
                    return valid;
                }
            }
            GC.KeepAlive(this);
            return false;
        }

        /// <summary>
        /// Only the links are cleared; data blocks are freed by subclasses such as IS2DataHost.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                m_dataProxy = null;
                m_dataHost = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Same rule as ReadUInt32Field with an 8-byte field: the end, fieldOffset + 8, must be
        /// within the data.
        /// </summary>
        protected unsafe long ReadInt64Field(int fieldOffset, long defaultValue)
        {
            if (0 <= fieldOffset && IsValidIS2DataOffset(fieldOffset + 8))
                return *(long*)((nint)GetIS2DataPtr() + fieldOffset);
            return defaultValue;
        }

        /// <summary>
        /// Writes outside the data are skipped without any error report.
        /// </summary>
        protected unsafe void WriteUInt32Field(int fieldOffset, uint fieldValue)
        {
            if (0 <= fieldOffset && IsValidIS2DataOffset(fieldOffset + 4))
                *(uint*)((nint)GetIS2DataPtr() + fieldOffset) = fieldValue;
        }
    }
}
