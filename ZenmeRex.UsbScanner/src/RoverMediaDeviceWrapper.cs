/*
 * Lists media by scanning the whole device from its root and keeping every path that contains
 * .jpg, .avi or .mp4. Uploads go into the first 100SELMETRA folder found, and a deleted file also
 * loses its .thumb thumbnail. Unlike the User Data layout, entries carry no source path or folder
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO; 
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.UsbScanner.Interface;

namespace ZenmeRex.UsbScanner.Default
{
    /// <summary>
    /// Handles devices using the 100SELMETRA folder layout, which keep their media in plain jpg, avi
    /// and mp4 files alongside .thumb thumbnails.
    /// </summary>
    public class RoverMediaDeviceWrapper : BaseMediaDeviceWrapper, IRoverMediaDeviceWrapper
    {
        public RoverMediaDeviceWrapper(IMediaDeviceInfo mediaDeviceInfo) : base(mediaDeviceInfo)
        {
        }


        /// <summary>
        /// filters and path are ignored; every file on the device is fetched on each attempt.
        /// </summary>
        protected override void RetrieveContents(List<IToolFile> availableFiles, string filters, string path = null)
        {
            var rootDirectory = _mediaDevice.GetRootDirectory();

            string[] files = _mediaDevice.GetFiles(rootDirectory.FullName, "*.*", SearchOption.AllDirectories);
            
            if (files == null || files.Length == 0)
            {
                return;
            }

            foreach (var file in files)
            {
                // The test is a substring match on the whole lower-cased path, not a check of how
                // it ends.
                string extension = file.ToLower();
                if (extension.Contains(".jpg") == false && extension.Contains(".avi") == false
                        && extension.Contains(".mp4") == false)
                {
                    continue;
                }
                if (availableFiles.Exists(x => x.FileName.Equals(file)) == false)
                {
                    var mediaFileInfo = _mediaDevice.GetFileInfo(file);
                    // Source path and folder name are passed as null.
                    availableFiles.Add(new ToolFile(file, mediaFileInfo.LastWriteTime ?? DateTime.Now, null, null));
                }
            }
        }

        protected override string PrepareDestnationPath(string firmwareFileName)
        {
            // Searches the whole device tree on every upload attempt and uses only the first
            // match.
            string[] versionFolderPath = _mediaDevice.GetDirectories(@"\", "100SELMETRA", SearchOption.AllDirectories);
            if (versionFolderPath == null || versionFolderPath.Length == 0)
            {
                // With no 100SELMETRA folder the destination is an empty string, and the upload is
                // still attempted with it.
                return string.Empty;
            }
            return versionFolderPath[0] + @"\" + firmwareFileName;
        }

        protected override void DeleteMainFileAndSupportedFiles(string fileName)
        {
            base.DeleteMainFileAndSupportedFiles(fileName);
            // The thumbnail path is the file's path with its extension changed to .thumb by the
            // file helper. The thumbnail is deleted only if it exists, after the main file is
            // gone.
            string thumbnailPath = _fileUtilInstance.ChangeExtension(fileName, ".thumb");
            if(_mediaDevice.FileExists(thumbnailPath) == true)
            {
                _mediaDevice.DeleteFile(thumbnailPath);
            }
        }
    }
}
