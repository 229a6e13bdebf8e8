/*
 * Declares file-system steps behind an interface: temp paths, byte writes, size and info lookup,
 * delete, copy and directory creation.
 */
using BriviFen.Base;
using System.IO;

namespace BriviFen.Utils
{
    internal interface IFileOperations : IBaseLocator
    {
        string GetTempFilePath();
        void WriteAllBytes(string fileName, byte[] data);
        FileInfo GetFileInfo(string fileName);
        long GetFileSize(string fileName);
        void Delete(string fileName);
        void Copy(string orgpath, string destPath);
        bool CreateDirectory(string path);
    }
}
