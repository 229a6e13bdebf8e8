/*
 * Implements IFileOperations by forwarding each call to System.IO, so exceptions from those calls
 * reach the caller; CreateDirectory is the exception and reports failure as false.
 */
using System.IO;
using BriviFen.Base;
using BriviFen.Utility;

namespace BriviFen.Utils.Default
{
    internal class FileOperations : IFileOperations, IBaseLocator
    {
        public string GetTempFilePath()
        {
            // Path.GetTempFileName creates an empty file on disk and returns its path.
            return Path.GetTempFileName();
        }

        public void WriteAllBytes(string fileName, byte[] data)
        {
            File.WriteAllBytes(fileName, data);
        }

        public FileInfo GetFileInfo(string fileName)
        {
            return new FileInfo(fileName);
        }

        public long GetFileSize(string fileName)
        {
            var fileInfo = new FileInfo(fileName);
            if (fileInfo.Exists)
            {
                return fileInfo.Length;
            }
            // -1 marks a missing file, keeping it distinct from an existing empty file of length
            // 0.
            return -1;
        }

        public void Delete(string fileName)
        {
            File.Delete(fileName);
        }

        public void Copy(string orgpath, string destPath)
        {
            // File.Copy without the overwrite flag throws if destPath already exists.
            File.Copy(orgpath, destPath);
        }

        public bool CreateDirectory(string path)
        {
            return FileUtils.CreateDirectory(path);
        }


    }

}
