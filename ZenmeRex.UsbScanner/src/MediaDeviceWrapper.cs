/*
 * Handles the layout kept under User Data, where a recording is an .as2 file that may have a
 * folder of the same base name and one preview image or video. Listing adds each found file and
 * then the first preview that exists for it. Deletion removes the file, the folder with its base
 * name and one companion file. Uploads go directly into User Data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq; 
using System.Text.RegularExpressions;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Tools; 
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.UsbScanner.Interface;
using ZenmeRex.Utils.Interface;
using MediaDevices;

namespace ZenmeRex.UsbScanner.Default
{
    public class MediaDeviceWrapper : BaseMediaDeviceWrapper, IMediaDeviceWrapper
    {
        public MediaDeviceWrapper(IMediaDeviceInfo mediaDeviceInfo) : base(mediaDeviceInfo) { }

        /// <summary>
        /// An image is deleted on its own. Any other file also loses its same-named folder and one
        /// companion. For example, a.mp4 deletes a.mp4, the folder a and a.as2 when they exist.
        /// </summary>
        protected override void DeleteMainFileAndSupportedFiles(string fileName)
        {
            // Lower-cased here, so the image check ignores case; the .AS2 comparison below ignores
            // case by its own option.
            string fileExtension = _fileUtilInstance.GetFileExtension(fileName).ToLower();
            if (fileExtension.Equals(".jpg") ||
                fileExtension.Equals(".png"))
            {
                _mediaDevice.DeleteFile(fileName);
                return;
            }

            _mediaDevice.DeleteFile(fileName);
            
            // Strips exactly four characters, the dot plus a three-letter extension, e.g. rec1.as2
            // gives rec1.
            string directoryName = fileName.Remove(fileName.Length - 4, 4);
            if(_mediaDevice.DirectoryExists(directoryName) == true)
            {
                // The true argument deletes the folder together with everything inside it.
                _mediaDevice.DeleteDirectory(directoryName, true);
            }

            // For a recording, at most one preview goes: the first of .jpg, .png or .mp4 that
            // exists.
            if(fileExtension.Equals(".AS2", StringComparison.InvariantCultureIgnoreCase) == true)
            {
                if (_mediaDevice.FileExists(directoryName + ".jpg") == true)
                {
                    _mediaDevice.DeleteFile(directoryName + ".jpg");
                }
                else if (_mediaDevice.FileExists(directoryName + ".png") == true)
                {
                    _mediaDevice.DeleteFile(directoryName + ".png");
                }
                else if (_mediaDevice.FileExists(directoryName + ".mp4") == true)
                {
                    _mediaDevice.DeleteFile(directoryName + ".mp4");
                }
            }
            else
            {
                if(_mediaDevice.FileExists(directoryName + ".as2") == true)
                {
                    _mediaDevice.DeleteFile(directoryName + ".as2");
                }
            }
        }

        /// <summary>
        /// Searches path and all its subfolders using the filter. Each file not yet in the list is
        /// added with its last write time, or the current time when the device reports none, and
        /// with the name of its folder.
        /// </summary>
        protected override void RetrieveContents(List<IToolFile> availableFiles, string filters, string path)
        {
            string[] files = _mediaDevice.GetFiles(path, filters, SearchOption.AllDirectories);
            if (files.Any() == false)
            {
                return;
            }

            MediaFileInfo mediaFileInfo;
            foreach (string file in files)
            {
                if (availableFiles.Exists(x => x.FileName.Equals(file)) == false)
                {
                    mediaFileInfo = _mediaDevice.GetFileInfo(file);
                    availableFiles.Add(new ToolFile(file, mediaFileInfo.LastWriteTime ?? DateTime.Now, file, mediaFileInfo.Directory.Name));

                    // Only a trailing ".as2" extension is replaced, in any letter case.
                    // Companions get the recording's own timestamp and folder name.
                    string jpgPath = Regex.Replace(file, @"\.as2$", ".jpg", RegexOptions.IgnoreCase);
                    string pngPath = Regex.Replace(file, @"\.as2$", ".png", RegexOptions.IgnoreCase);
                    string mp4Path = Regex.Replace(file, @"\.as2$", ".mp4", RegexOptions.IgnoreCase);

                    // Only the first companion that exists is added, checked in .jpg, .png, .mp4
                    // order; it takes the recording's timestamp and folder name.
                    if (_mediaDevice.FileExists(jpgPath) == true)
                    {
                        availableFiles.Add(new ToolFile(jpgPath, mediaFileInfo.LastWriteTime ?? DateTime.Now, jpgPath, mediaFileInfo.Directory.Name));
                    }
                    else if (_mediaDevice.FileExists(pngPath) == true)
                    {
                        availableFiles.Add(new ToolFile(pngPath, mediaFileInfo.LastWriteTime ?? DateTime.Now, pngPath, mediaFileInfo.Directory.Name));
                    }
                    else if (_mediaDevice.FileExists(mp4Path) == true)
                    {
                        availableFiles.Add(new ToolFile(mp4Path, mediaFileInfo.LastWriteTime ?? DateTime.Now, mp4Path, mediaFileInfo.Directory.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Lists the folders that the device returns for User Data\Storage. Entries are keyed by
        /// folder name, so a second folder with a name already in the list is skipped.
        /// </summary>
        protected override void RetrieveDirectories(List<IToolFile> availableDirectories)
        {
            string[] storageNames = _mediaDevice.GetDirectories(@"User Data\Storage");

            if (storageNames.Any() == false)
            {
                return;
            }

            MediaDirectoryInfo mediaDirectoryInfo;
            foreach (string storageName in storageNames)
            {
                mediaDirectoryInfo = _mediaDevice.GetDirectoryInfo(storageName);
                if (availableDirectories.Exists(x => x.FileName.Equals(mediaDirectoryInfo.Name)) == false)
                {
                    availableDirectories.Add(new ToolFile(mediaDirectoryInfo.Name, mediaDirectoryInfo.LastWriteTime ?? DateTime.Now, storageName, mediaDirectoryInfo.Name));
                }
            }
        }

        protected override string PrepareDestnationPath(string firmwareFileName)
        {
            // The upload lands directly in User Data, e.g. fw.bin goes to \User Data\fw.bin.
            return @"\User Data\" + firmwareFileName;
        }
    }
}
