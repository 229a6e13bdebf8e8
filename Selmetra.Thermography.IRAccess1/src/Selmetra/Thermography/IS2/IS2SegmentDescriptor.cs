/*
 * Tracks one segment of an IS2 file: its type, the offset and size it was read from, a pending
 * offset and size for a save, and an optional DataSegment held in a disposing handle. A descriptor
 * is valid when its type is neither None nor Invalid, and unrecognized when it is valid and has a
 * file position but no segment object. After saving, MakeSavedFilePosAsCurrent makes the save
 * position current.
 */
using System;
using System.Runtime.ExceptionServices;
using SmartHandles;
namespace Selmetra.Thermography.IS2 {
	internal partial class IS2SegmentDescriptor : IDisposable {
		private SegmentType m_type;
		private int m_fileSize;
		private int m_fileOffset;
		private int m_saveFileSize;
		private int m_saveFileOffset;
		private readonly DataSegmentHandle m_segmentObj;
		private bool m_inMemoryOnly;

		public SegmentType GetSegmentType() {
			return this.m_type;
		}
		public SegmentType OverrideSegmentType(SegmentType st) {
			this.m_type = st;
			return st;
		}
		public bool IsValid() {
			SegmentType type = this.m_type;
			return type != SegmentType.None && type != SegmentType.Invalid;
		}
		public bool HasFileInfo() {
			// Both values must be strictly positive, so a segment at offset 0 or with size 0
			// counts as having no file position.
			return this.m_fileSize > 0 && this.m_fileOffset > 0;
		}
		public bool HasSegmentObj() {
			return this.m_segmentObj.@get() != null;
		}
		public bool IsUnrecognized() {
			return this.IsValid() && this.HasFileInfo() && !this.HasSegmentObj();
		}
		public bool InMemoryOnly() {
			return this.m_inMemoryOnly;
		}
		public void MarkInMemoryOnly(bool value) {
			this.m_inMemoryOnly = value;
		}
		public int GetFileOffset() {
			return this.m_fileOffset;
		}
		public int GetFileSize() {
			return this.m_fileSize;
		}
		public void SetSaveFilePos(int offset, int size) {
			this.m_saveFileOffset = offset;
			this.m_saveFileSize = size;
		}
		public void MakeSavedFilePosAsCurrent() {
			// The current position stays unchanged unless a segment object is attached and both
			// saved values are non-negative.
			if (GetSegmentObj() == null) {
				return;
			}
			int offset = this.m_saveFileOffset;
			if (offset < 0) {
				return;
			}
			int size = this.m_saveFileSize;
			if (size < 0) {
				return;
			}
			if (offset != this.m_fileOffset || size != this.m_fileSize) {
				this.m_fileOffset = offset;
				this.m_fileSize = size;
			}
		}
		public DataSegment GetSegmentObj() {
			if (!this.HasSegmentObj()) {
				return null;
			}
			return this.m_segmentObj.@get();
		}
		/// <summary>
		/// Passing null detaches the object and returns 0 even for an invalid descriptor. Otherwise
		/// it returns 0x139F for an invalid descriptor, 0x57 when the object's type differs, and 0
		/// after attaching.
		/// </summary>
		public int AssociateSegmentObject(DataSegment segmentObj) {
			if (segmentObj == null) {
				this.m_segmentObj.reset(null);
				return 0x0;
			}
			if (!this.IsValid()) {
				return 0x139F;
			}
			if (segmentObj.GetSegmentType() != this.m_type) {
				return 0x57;
			}
			this.m_segmentObj.reset(segmentObj);
			return 0x0;
		}
		public static IS2SegmentDescriptor New(SegmentType t, int fileOffset, int fileSize) {
			SegmentDescriptorHandle handle = new SegmentDescriptorHandle();
			IS2SegmentDescriptor result;
			try {
				try {
					handle.reset(new IS2SegmentDescriptor(t, fileOffset, fileSize));
				} catch (OutOfMemoryException) {
					// If allocation runs out of memory, the handle is emptied, so New returns null
					// instead of throwing.
					handle.reset(null);
				}
				// release takes the descriptor out of the handle, so disposing the handle in
				// finally does not dispose the returned object.
				result = handle.release();
			} finally {
				((IDisposable)handle).Dispose();
			}
			return result;
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool A_0) {
			if (A_0) {
				((IDisposable)this.m_segmentObj).Dispose();
			}
		}
		public void Dispose() {
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
