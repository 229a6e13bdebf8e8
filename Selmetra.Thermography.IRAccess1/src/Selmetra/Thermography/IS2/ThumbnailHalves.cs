using Selmetra.Thermography.IRData;

// The header readers the thumbnail classes call but do not hold. The headers (versions 2 to 4)
// share one layout of 32-bit words: schema version, size, extended data size, source control
// state, image blob format, width, height, data offset, data stride, flat data size, and then
// the orientation the image is stored in.
namespace Selmetra.Thermography.IS2
{
    internal abstract partial class RomulusThumbnailDataRoot
    {
        protected const int HeaderWordWidth = 5;
        protected const int HeaderWordHeight = 6;
        protected const int HeaderWordOrientation = 10;

        private unsafe int ReadHeaderWord(int word)
        {
            int* header = (int*)GetThumbnailDataHeader_b();
            if (header == null || (header[0] != ThumbnailImageHeaderMagicV2 && header[0] != ThumbnailImageHeaderMagicV3))
                return 0;
            return header[word];
        }

        public virtual int GetThumbnailImageWidth() { return ReadHeaderWord(HeaderWordWidth); }
        public virtual int GetThumbnailImageHeight() { return ReadHeaderWord(HeaderWordHeight); }
        public virtual DATA_ORIENT GetThumbnailOrientation() { return (DATA_ORIENT)ReadHeaderWord(HeaderWordOrientation); }

        /// <summary>
        /// Copies an upright 16-bit image blob (stride bytes per row) into the data, allocating it
        /// if there is none; null and 0 free the data. 5023 without a header, 87 for a bad argument.
        /// </summary>
        public virtual unsafe int SetThumbnailImageBlobPtr(void* thumbnailBlobPtr, uint stride, uint blobSizeBytes)
        {
            if (!IsInitialized())
                return 5023;
            if (thumbnailBlobPtr == null && blobSizeBytes == 0)
            {
                ReleaseIS2Data();
                m_thumbnailDataBlobOffset = 0;
                return 0;
            }
            int width = GetThumbnailImageWidth();
            int height = GetThumbnailImageHeight();
            if (thumbnailBlobPtr == null || width <= 0 || height <= 0 || stride < width * 2 || blobSizeBytes < stride * (uint)height)
                return 87;
            uint size = (uint)(width * height * 2);
            if ((GetIS2DataPtr() == null || GetIS2DataSizeBytes() < size) && AllocateIS2DataBlock(size) == null)
                return 8;
            m_thumbnailDataBlobOffset = 0;
            ushort* dst = (ushort*)GetIS2DataPtr();
            for (int y = 0; y < height; y++)
            {
                ushort* src = (ushort*)((byte*)thumbnailBlobPtr + y * stride);
                for (int x = 0; x < width; x++)
                    *dst++ = src[x];
            }
            return 0;
        }
    }

    internal abstract partial class PritaraThumbnailDataRoot
    {
        private unsafe int ReadHeaderWord(int word)
        {
            THUMBNAIL_DATA_HEADER_V4* header = (THUMBNAIL_DATA_HEADER_V4*)GetThumbnailDataHeader_b();
            if (header == null || (header->m_schemaVersion != 3 && header->m_schemaVersion != 4))
                return 0;
            return ((int*)header)[word];
        }

        public virtual int GetThumbnailImageWidth() { return ReadHeaderWord(5); }
        public virtual int GetThumbnailImageHeight() { return ReadHeaderWord(6); }
        public virtual int GetThumbnailImageBlobFormat() { return ReadHeaderWord(4); }
        public virtual DATA_ORIENT GetThumbnailOrientation() { return (DATA_ORIENT)ReadHeaderWord(10); }
    }
}
