/*
 * Moves files between S3 paths and local paths. DownloadFile returns two flags, and uploads take a
 * user id with either a local file or in-memory bytes.
 */
using System.Threading.Tasks;

namespace ZenmeRex.Services.S3Plugin
{
    public interface IAmazonS3Plugin
    {
        Task<bool> DownloadFileAsync(string s3Path, string localPath);
        System.Tuple<bool, bool> DownloadFile(string s3Path, string localPath);

        bool UploadFile(string userId, string s3Path, string localPath);

        string[] UploadFileWithURLReturn(string userId, string s3Path, string localPath);

        bool UploadFile(string userId, string s3Path, byte[] previewBytes);
    }
}
