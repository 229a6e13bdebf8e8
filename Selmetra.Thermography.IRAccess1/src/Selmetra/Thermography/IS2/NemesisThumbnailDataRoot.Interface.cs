using Selmetra.Thermography.IRData;

namespace Selmetra.Thermography.IS2
{
    // The thumbnail interface's int sizes over the header's 16-bit fields; like SetThumbnailImage,
    // the blob setter stores nothing here (50) unless a derived class overrides it.
    internal abstract partial class NemesisThumbnailDataRoot
    {
        int IThumbnailImageData.GetThumbnailImageWidth() { return GetThumbnailImageWidth(); }

        int IThumbnailImageData.GetThumbnailImageHeight() { return GetThumbnailImageHeight(); }

        public virtual unsafe int SetThumbnailImageBlobPtr(void* thumbnailBlobPtr, uint stride, uint blobSizeBytes)
        {
            return 50;
        }
    }
}
