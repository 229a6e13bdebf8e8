/*
 * Describes an IS2 file through cached values (size, timestamps, attributes, drive type) and three
 * owned handles: the path, the native file handle and a BufferedIO. OpenExistingIS2File builds a
 * descriptor around a BufferedIO supplied by the caller. That descriptor has no path and no file
 * handle, is marked non-private, and has its cached fields set to zero. RefreshFileAttributes
 * reads fresh values through ReadFileAttributes and stores them only when the read succeeds with a
 * positive size. Dispose calls Reset through CheckAutoPtrs, which clears the fields and releases
 * the handle contents. This includes disposing the supplied BufferedIO if it implements
 * IDisposable.
 */
using System;
using Selmetra.Thermography.LibSupport1;
using System.Runtime.ExceptionServices;
using System.IO;

namespace Selmetra.Thermography.IS2
{
    internal unsafe partial class IS2FileDescriptor : IS2Descriptor, IDisposable
    {
        /// <summary>
        /// Reset sets this to true; OpenExistingIS2File sets it to false.
        /// </summary>
        private Boolean m_private;
        private int m_fileSize;
        private uint m_fileAttributes;
        private long m_fileModificationTime;
        private long m_fileCreationTime;
        /// <summary>
        /// Compared against System.IO.DriveType values. Reset sets -1, which matches none of them;
        /// OpenExistingIS2File sets 0, which is DriveType.Unknown.
        /// </summary>
        private int m_fileDriveType;
        private readonly SmartHandles.StringHandle m_fileFullPath;
        private readonly SmartHandles.NativeFileHandle m_fileHandle;
        /// <summary>
        /// Holds the BufferedIO taken in OpenExistingIS2File_Internal; resetting or disposing this
        /// handle disposes that object if it implements IDisposable.
        /// </summary>
        private readonly SmartHandles.BufferedIOHandle m_ioObject;

        private unsafe void CheckAutoPtrs()
        {
            // Called from Dispose, so disposing first puts every field back to its defaults and
            // empties the handles.
            Reset();
        }

        public unsafe virtual int GetFileSize()
        {
            return m_fileSize;
        }
        public unsafe virtual long GetFileModificationTime()
        {
            return m_fileModificationTime;
        }
        public unsafe virtual long GetFileCreationTime()
        {
            return m_fileCreationTime;
        }
        public unsafe virtual Boolean IsOnCDROM()
        {
            bool retVal = m_fileDriveType == (int)DriveType.CDRom;
            GC.KeepAlive(this);
            return retVal;
        }
        public unsafe virtual Boolean IsOnNetwork()
        {
            bool retVal = m_fileDriveType == (int)DriveType.Network;
            GC.KeepAlive(this);
            return retVal;
        }
        public unsafe virtual Boolean IsOnRemovableMedia()
        {
            bool retVal = m_fileDriveType == (int)DriveType.Removable;
            GC.KeepAlive(this);
            return retVal;
        }

        public unsafe virtual Boolean IsOpened()
        {
            void* fileHandle = GetFileHandle();
            // Both a null pointer and -1 (the Windows invalid-handle value) count as not open.
            Boolean retVal = fileHandle != null && (IntPtr)fileHandle != new IntPtr(-1);
            GC.KeepAlive(this);
            return retVal;
        }

        public unsafe virtual Boolean IsValid()
        {
            // A descriptor counts as valid only when it has a stored path; descriptors made by
            // OpenExistingIS2File have none.
            Boolean retVal = m_fileFullPath.get() == null ? false : true;
            GC.KeepAlive(this);
            return retVal;
        }

        public unsafe virtual Boolean IsPrivate()
        {
            return m_private;
        }
        public unsafe virtual string GetFullFilePath()
        {
            string retVal = IsValid() == false ? null : m_fileFullPath.get();
            GC.KeepAlive(this);
            return retVal;
        }
        public unsafe virtual int RefreshFileAttributes()
        {
            int fileSize = 0;
            uint fileAttributes = 0;
            long fileModificationTime = 0;
            long fileCreationTime = 0;
            // The values are read into locals first, so a failed read leaves the cached fields
            // untouched.
            int err = ReadFileAttributes(ref fileSize, ref fileModificationTime, ref fileCreationTime, ref fileAttributes);
            if (err != (int)IS2ResultCode.Result_OK)
                return err;
            // A size of zero or less is rejected with a data-size error, and the previous cached
            // values are kept.
            if (fileSize <= 0)
            {
                GC.KeepAlive(this);
                return (int)IS2ResultCode.SeverityError_DataSizeError;
            }

            m_fileSize = fileSize;
            m_fileAttributes = fileAttributes;
            m_fileModificationTime = fileModificationTime;
            // The drive type is not refreshed here; it keeps whatever value it had before.
            m_fileCreationTime = fileCreationTime;

            return (int)IS2ResultCode.Result_OK;
        }
        public unsafe virtual void CloseFileHandle()
        {
            m_fileHandle.reset(null);
            GC.KeepAlive(this);
        }

        public unsafe virtual void* GetFileHandle()
        {
            // DangerousGetHandle returns the raw handle without taking a reference, so the pointer
            // is usable only while m_fileHandle still holds it.
            void* retVal = m_fileHandle.GetHandle() == null ? null : (void*)m_fileHandle.GetHandle().DangerousGetHandle();
            GC.KeepAlive(this);
            return retVal;
        }

        public unsafe virtual BufferedIO GetIO()
        {
            BufferedIO retVal = m_ioObject.get();
            GC.KeepAlive(this);
            return retVal;
        }

        public new unsafe static IS2Descriptor OpenExistingIS2File(BufferedIO ioObject, ref int err)
        {
            // autoPtrs owns the new descriptor until release(). If anything throws before then,
            // the finally disposes it.
            SmartHandles.AutoDescriptor autoPtrs = new SmartHandles.AutoDescriptor();
            try
            {
                autoPtrs.reset(OpenExistingIS2File_Internal(ioObject, ref err));
                // Null when the internal step failed; err then already holds the allocation error.
                IS2FileDescriptor candidate = autoPtrs.get() as IS2FileDescriptor;

                if (null != candidate)
                {
                    // Overrides the defaults that Reset set in the constructor path: the
                    // descriptor becomes non-private with drive type 0 and no path or file handle.
                    candidate.m_private = false;
                    candidate.m_fileAttributes = 0;
                    candidate.m_fileDriveType = 0;
                    candidate.m_fileSize = 0;
                    candidate.m_fileCreationTime = 0;
                    candidate.m_fileModificationTime = 0;
                    candidate.m_fileFullPath.reset(null);
                    candidate.m_fileHandle.reset(null);
                }
                // release() hands ownership to the caller and empties autoPtrs, so the Dispose in
                // finally leaves the descriptor alive.
                return autoPtrs.release();
            }
            finally
            {
                autoPtrs.Dispose();
            }
        }

        
        private unsafe static IS2FileDescriptor OpenExistingIS2File_Internal(BufferedIO ioObject, ref int err)
        {
            SmartHandles.IS2FileDescriptorHandle p = new SmartHandles.IS2FileDescriptorHandle();
            try
            {
                try
                {
                    // An OutOfMemoryException here is caught below and reported as a
                    // memory-allocation error code.
                    IS2FileDescriptor prospectiveObject = new IS2FileDescriptor();
                    p.reset(prospectiveObject);
                }
                catch (OutOfMemoryException)
                {
                    p.reset(null);
                }
                if (p.get() == null)
                {
                    err = (int)IS2ResultCode.SeverityError_MemoryAllocationError;
                    return null;
                }

                if (p.get() is IS2FileDescriptor)
                {
                    // From here on the descriptor owns ioObject and disposes it through
                    // m_ioObject.
                    p.get().m_ioObject.reset(ioObject);
                }
                err = (int)IS2ResultCode.Result_OK;
                // Ownership passes to the caller; p is empty afterwards, so the finally does not
                // dispose the result.
                return p.release();
            }
            finally
            {
                p.Dispose();
            }
        }

        private unsafe void Reset()
        {
            m_private = true;
            m_fileSize = 0;
            m_fileAttributes = 0;
            m_fileModificationTime = 0;
            m_fileCreationTime = 0;
            // -1 matches no DriveType value, so all three media checks return false.
            m_fileDriveType = -1;
            m_fileFullPath.reset(null);
            m_fileHandle.reset(null);
            // Disposes the held BufferedIO if it implements IDisposable.
            m_ioObject.reset(null);
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool A_0)
        {
            // Reset runs first through CheckAutoPtrs. The nested finallys then dispose the IO,
            // file and path handles in that order, each one even if an earlier step threw.
            if (A_0)
            {
                try
                {
                    CheckAutoPtrs();
                    return;
               }
                finally
                {
                    try
                    {
                        m_ioObject.Dispose();
                    }
                    finally
                    {
                        try
                        {
                            m_fileHandle.Dispose();
                        }
                        finally
                        {
                            try
                            {
                                m_fileFullPath.Dispose();
                            }
                            finally
                            {
                            }
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
