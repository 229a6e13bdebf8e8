using ZenmeRex.Logger;
using ZenmeRex.Utils.Interface;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using Veracode.Attributes;

namespace ZenmeRex.Utils
{
    /// <summary>
    /// File Utility Class.
    /// </summary>
    public class FileUtilInstance : IFileUtilInstance
    {
        private const int MEGABYTES_BYTES = 1024;

        private static readonly FileUtilInstance _instance;
        private const int READ_FILE_LENGTH = 102400;
        private readonly string CURRENT_WINDOWS_LOGGEDIN_USER_DB_PATH = string.Empty;

        static FileUtilInstance()
        {
            // The one instance is built by the static constructor, before its first use.
            _instance = new FileUtilInstance();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileUtilInstance" /> class.
        /// </summary>
        private FileUtilInstance()
        {
            // Resolved once when the single instance is built, so it reflects the user running the
            // process at that time.
            CURRENT_WINDOWS_LOGGEDIN_USER_DB_PATH = BuildDatabasePath();
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static FileUtilInstance Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Gets the directory name of the given path.
        /// </summary>
        /// <returns></returns>
        public string GetDirectoryName(string path)
        {
            string targetFolder = string.Empty;
            try
            {
                targetFolder = Path.GetDirectoryName(path);
            }
            catch (Exception ex)
            {
                // An invalid path is logged and an empty string returned instead of throwing.
                ZenmeRexLogger.Logger.LogException("Failed to Get Directoryname", ex);
            }
            return targetFolder;
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public string[] FileReadAllLines(string path)
        {
            return File.ReadAllLines(path);
        }

        /// <summary>
        /// return whether file at the specified http://msdn.microsoft.com/en-us/library/30d7z938.aspx  path is deleted.
        /// Reference: http://msdn.microsoft.com/en-us/library/30d7z938.aspx
        /// </summary>
        /// <param name="path">given file path.</param>
        /// <returns>whether file at the specified path is deleted.</returns>
        public bool DeleteFile(string path)
        {
            try
            {
                // Delete only if file exists, no exception will be thrown if the file doesn't exists.
                if (File.Exists(path))
                {
                    File.Delete(path);
                    return true;
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("DeleteFile", e);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Concatenates two in instant distinct paths into one path and returns the combined path.
        /// </summary>
        /// <param name="data">first data to concatenate</param>
        /// <returns>combined path.</returns>
        public string Combine(params string[] data)
        {
            return Path.Combine(data);
        }

        /// <summary>
        /// create a file in the specified path and returns whether the file is created succesfully or not.
        /// </summary>
        /// <param name="fileName">filename</param>
        /// <returns>whether the file is created succesfully.</returns>
        public bool CreateFile(string fileName)
        {
            try
            {
                // Create only if file doesn't exist.
                if (!File.Exists(fileName))
                {
                    // Dispose releases the handle at once so the new empty file can be opened by
                    // others right away.
                    File.Create(fileName).Dispose();
                    return true;
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("CreateFile", e);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Change the Name for FileName
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="filePath"></param>
        /// <param name="counter"></param>
        /// <returns></returns>
        public string ChangeNameForDuplicateFile(string folderPath, string filePath, int counter = 2)
        {
            // Builds "name (n).ext" next to the other files, e.g. "data.csv" with counter 2 gives
            // "data (2).csv".
            string path = Path.GetFileNameWithoutExtension(filePath) + " (" + counter + ")" + Path.GetExtension(filePath);
            string fileNameWithPath = Combine(folderPath, path);

            // Recurses with the next counter until an unused name is found, so the result does not
            // exist at the time of the check; another process can still take it before the caller
            // writes.
            if (File.Exists(fileNameWithPath))
            {
                fileNameWithPath = ChangeNameForDuplicateFile(folderPath, filePath, counter += 1);
            }
            return fileNameWithPath;
        }

        /// <summary>
        /// Checks the if sqlite file created for the currentwindows loggedinuser.
        /// </summary>
        /// <returns></returns>
        public bool CheckIfSqliteFileCreatedForTheCurrentWindowsLoggedInuser()
        {
            return File.Exists(CURRENT_WINDOWS_LOGGEDIN_USER_DB_PATH);
        }

        /// <summary>
        /// Sets the last write time.
        /// </summary>
        /// <param name="measurementFilePath">The measurement file path.</param>
        /// <param name="modifiedDateTime">The modified date time.</param>
        public void SetLastWriteTime(string measurementFilePath, System.DateTime modifiedDateTime)
        {
            File.SetLastWriteTime(measurementFilePath, modifiedDateTime);
        }

        /// <summary>
        /// Gets the common program data folder.
        /// </summary>
        /// <returns></returns>
        public string GetSelmetraCommonProgramDataFolder()
        {
            return Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), FileUtils.SELMETRA + FileUtils.FOLDER_PATH + FileUtils.ZENMEREX);
        }

        /// <summary>
        /// Create directory if the directory is not exists.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        [FilePathCleanser]
        public bool CreateDirectory(string path)
        {
            try
            {
                // Only absolute paths without invalid path characters are created; an existing
                // directory returns false, so false does not mean failure.
                if (Path.IsPathRooted(path) && !Directory.Exists(path) && IsValidPath(path))
                {
                    Directory.CreateDirectory(path);
                    return true;
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("CreateDirectory", e);
            }
            return false;
        }

        /// <summary>
        /// Reads the file contents.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public string ReadFileContents(string path)
        {
            if (FileExists(path))
            {
                return File.ReadAllText(path);
            }

            return string.Empty;
        }

        /// <summary>
        /// Deletes the files in directory.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public bool DeleteFilesInDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                try
                {
                    // Empties the folder but keeps the folder itself; files first, then each
                    // subfolder with everything in it.
                    foreach (FileInfo file in directoryInfo.GetFiles())
                    {
                        file.Delete();
                    }

                    foreach (DirectoryInfo subDirectoryInfo in directoryInfo.GetDirectories())
                    {
                        subDirectoryInfo.Delete(true);
                    }

                    // True only when every file and subfolder was removed; the first failure stops
                    // the loop and leaves the rest.
                    return true;
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("DeleteFilesInDirectory", e);
                }
            }
            else
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Retrieve ApplicationData Folder Path
        /// </summary>
        /// <returns></returns>
        public string GetApplicationDataPath()
        {
            string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            return Combine(dataFolder, FileUtils.SELMETRA, FileUtils.ZENMEREX);
        }

        /// <summary>
        /// Deletes the folder.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="recursive">The recursive.</param>
        /// <returns></returns>
        public bool DeleteFolder(string path, bool recursive)
        {
            if (Directory.Exists(path))
            {
                try
                {
                    // Without recursive, a non-empty folder fails and false is returned.
                    Directory.Delete(path, recursive);
                    return true;
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("DeleteFolder", e);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public string GetFileExtension(string filePath)
        {
            // Upper-cased, so ".Csv" and ".CSV" compare equal; a path with no extension gives an
            // empty string.
            return Path.GetExtension(filePath).ToUpper();
        }

        public bool IsDirectory(string path)
        {
            try
            {
                // Throws for a missing path, which is logged and reported as false.
                var pathInfo = File.GetAttributes(path);
                if (pathInfo.HasFlag(FileAttributes.Directory))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsDirectory", ex);
                return false;
            }
            return false;
        }

        public string GetFileNameWithoutExtension(string filePath)
        {
            return Path.GetFileNameWithoutExtension(filePath);
        }

        public void RenameFile(string sourceFile, string destinationFile)
        {
            if (File.Exists(sourceFile))
            {
                // A missing source is ignored; an existing destination makes File.Move throw.
                File.Move(sourceFile, destinationFile);
            }
        }

        /// <summary>
        /// Change the Name for Directory
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="dirName"></param>
        /// <param name="counter"></param>
        /// <returns></returns>
        public string ChangeDirectoryNameForDuplicateDirectory(string folderPath, string dirName, int counter = 2)
        {
            // Any extension on the directory name is dropped and the suffix takes its place, e.g.
            // "Run.v1" becomes "Run (2)".
            string dName = Path.GetFileNameWithoutExtension(dirName) + " (" + counter + ")";
            string dirpath = Combine(folderPath, dName);

            // Counts upward from 2 until no directory with that name exists.
            if (Directory.Exists(dirpath))
            {
                dirpath = ChangeDirectoryNameForDuplicateDirectory(folderPath, dirName, counter += 1);
            }
            return dirpath;
        }

        /// <summary>
        /// Move Directory to FC Cloud
        /// </summary>
        public void MoveDirectoryToFcCloud(string cloudPath, string dirName, string currentDirectory)
        {
            try
            {
                string directoryPath = Combine(cloudPath, dirName);
                // Moves under the requested name when it is free; otherwise a numbered name is
                // chosen and the move is retried under it.
                if (!Directory.Exists(directoryPath))
                {
                    Directory.Move(currentDirectory, directoryPath);
                }
                else
                {
                    directoryPath = ChangeDirectoryNameForDuplicateDirectory(cloudPath, directoryPath);
                    Directory.Move(currentDirectory, directoryPath);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in MoveDirectoryToFcCloud", ex);
            }
        }

        /// <summary>
        /// Move File to FC Cloud
        /// </summary>
        public void MoveFilesToFcCloud(string cloudPath, string fileName, string currentFile)
        {
            try
            {
                string filePath = Combine(cloudPath, fileName);
                // When the target name is taken, the numbered name is built from the source file's
                // own name, not from fileName.
                if (!File.Exists(filePath))
                {
                    File.Move(currentFile, filePath);
                }
                else
                {
                    filePath = ChangeNameForDuplicateFile(cloudPath, currentFile);
                    File.Move(currentFile, filePath);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in MoveFilesToFcCloud", ex);
            }
        }

        /// <summary>
        /// Checks If Directory Has Any Video Files
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool CheckIfDirectoryHasAnyVideoFiles(string path)
        {
            bool hasVideoFiles = false;
            // All three searches cover every subfolder and run to the end, even when the first
            // already found a match.
            var files1 = Directory.EnumerateFiles(path, "*.IS3", SearchOption.AllDirectories).ToList();
            var files2 = Directory.EnumerateFiles(path, "*.AVI", SearchOption.AllDirectories).ToList();
            var files3 = Directory.EnumerateFiles(path, "*.MP4", SearchOption.AllDirectories).ToList();
            if ((files1 != null && files1.Any()) || (files2 != null && files2.Any()) || (files3 != null && files3.Any()))
            {
                hasVideoFiles = true;
            }
            return hasVideoFiles;
        }

        /// <summary>
        /// Retrieve ZenmeRex Directory path
        /// </summary>
        /// <returns></returns>
        public string GetSelmetraDirectoryPath()
        {
            string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            return Combine(dataFolder, "ZenmeRex");
        }

        /// <summary>
        /// Retrieve DM UserInfo.
        /// </summary>
        /// <returns></returns>
        public WindowsUserInfo GetDMUserInfo()
        {
            string commonAppData = GetSelmetraCommonProgramDataFolder();
            string dmConfigPath = Combine(commonAppData, "DMConfig.json");
            string selmetraDirectory = GetSelmetraDirectoryPath();
            DMConfig dmConfig = GetDMConfig(dmConfigPath);
            if (dmConfig == null)
            {
                return null;
            }

            var windowUserInfo = dmConfig.WindowsUserInfoList;
            if (windowUserInfo == null)
            {
                return null;
            }
            // Null when no config exists or no entry matches this user's data folder.
            return windowUserInfo.FirstOrDefault(x => x.FcDataPath == selmetraDirectory);
        }

        /// <summary>
        /// Create DM Config Information based on FcDataPath.
        /// </summary>
        /// <param name="isDMCompleted"></param>
        /// <param name="dmVersion"></param>
        /// <param name="isDMFailed"></param>
        /// <param name="failedMeas"></param>
        public void SetDMConfig(bool isDMCompleted, int dmVersion, bool isDMFailed = false, IList<string> failedMeas = null)
        {
            try
            {
                string commonAppData = GetSelmetraCommonProgramDataFolder();
                string dmConfigPath = Combine(commonAppData, "DMConfig.json");
                CreateDirectory(commonAppData);
                DMConfig dmConfig = GetDMConfig(dmConfigPath);
                // The completion flag is global to the config file, not stored per user entry.
                dmConfig.IsCompletedForCurrentUser = isDMCompleted;
                string selmetraDirectory = GetSelmetraDirectoryPath();
                // Reads the stored version before anything is written, so a failed run keeps the
                // version it already had.
                int currentDMVersion = GetCurrentDMVersion(selmetraDirectory);
                var userInfo = dmConfig.WindowsUserInfoList.FirstOrDefault(x => x.FcDataPath == selmetraDirectory);
                // A user seen for the first time is only registered; the completion values passed
                // in are not stored on this call.
                if (userInfo == null)
                {
                    dmConfig.WindowsUserInfoList.Add(new WindowsUserInfo
                    {
                        FcDataPath = selmetraDirectory
                    });
                }
                else
                {
                    if (isDMCompleted)
                    {
                        // On success the new version is stored and the retry count reset; on
                        // failure the old version is kept, the retry count goes up by one and the
                        // failed measurements are kept.
                        userInfo.DMVersion = isDMFailed ? currentDMVersion : dmVersion;
                        userInfo.RetryCount = isDMFailed ? ++userInfo.RetryCount : 0;
                        userInfo.FailedMeas = isDMFailed ? failedMeas : null;
                    }
                }

                // The old file is removed and rewritten whole; a crash between delete and write
                // leaves no config, which the readers treat as "not completed".
                DeleteFile(dmConfigPath);
                using (StreamWriter sw = new StreamWriter(dmConfigPath))
                {
                    // Written as a single JSON line in the shared CommonDocuments folder, so every
                    // Windows user on the machine reads and writes the same file.
                    string jsonString = JsonConvert.SerializeObject(dmConfig);
                    sw.WriteLine(jsonString);
                    sw.Close();
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("SetDMConfig", e);
            }
        }


        /// <summary>
        /// Determines whether [is DM completed] [the specified selmetraDirectory path].
        /// </summary>
        /// <param name="selmetraDirectory">The selmetraDirectory.</param>
        /// <returns></returns>
        public bool IsDMCompleted(string selmetraDirectory, int dmVersion)
        {
            string commonAppData = GetSelmetraCommonProgramDataFolder();
            string dmConfigPath = Combine(commonAppData, "DMConfig.json");
            try
            {
                CreateDirectory(commonAppData);
                if (File.Exists(dmConfigPath))
                {
                    using (var reader = new StreamReader(dmConfigPath))
                    {
                        DMConfig dmConfig = JsonConvert.DeserializeObject<DMConfig>(reader.ReadToEnd());
                        // Entries are matched by the caller's data folder path using exact,
                        // case-sensitive string comparison.
                        var userInfo = dmConfig?.WindowsUserInfoList?.FirstOrDefault(x => x.FcDataPath == selmetraDirectory);
                        if (userInfo != null)
                        {
                            // Completed means the stored version is at least the requested one,
                            // e.g. stored 3 satisfies a request for 2 or 3 but not 4.
                            return userInfo.DMVersion >= dmVersion;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsDMCompleted", ex);
                // An unreadable or corrupt config is deleted, so the next call starts from an
                // empty one.
                DeleteFile(dmConfigPath);
            }

            return false;
        }


        /// <summary>
        /// Determines whether [is DM in progress].
        /// </summary>
        /// <returns></returns>
        public bool IsDMInProgress()
        {
            string commonAppData = GetSelmetraCommonProgramDataFolder();
            string dmConfigPath = Combine(commonAppData, "DMConfig.json");
            try
            {
                CreateDirectory(commonAppData);
                if (File.Exists(dmConfigPath))
                {
                    using (var reader = new StreamReader(dmConfigPath))
                    {
                        DMConfig dmConfig = JsonConvert.DeserializeObject<DMConfig>(reader.ReadToEnd());
                        // Reports in progress only when the file exists and its global flag is
                        // false; a missing file means not in progress.
                        return !dmConfig.IsCompletedForCurrentUser;
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsDMInProgress", ex);
                // A corrupt config is removed here as well, which resets the state for every user.
                DeleteFile(dmConfigPath);
            }
            return false;
        }

        /// <summary>
        /// Move a file or a directory and its contents to a new location.
        /// </summary>
        /// <param name="sourceDirName"></param>
        /// <param name="destDirName"></param>
        public void DirectoryMove(string sourceDirName, string destDirName)
        {
            Directory.Move(sourceDirName, destDirName);
        }

        /// <summary>
        /// Get all files names in given path and pattern.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pattern"></param>
        /// <param name="searchoption"></param>
        /// <returns></returns>
        public string[] GetFiles(string path, string pattern, SearchOption searchoption)
        {
            return Directory.GetFiles(path, pattern, searchoption);
        }

        /// <summary>
        /// Deletes directory
        /// </summary>
        /// <param name="path"></param>
        /// <param name="recursive"></param>
        public void DirectoryDelete(string path, bool recursive)
        {
            Directory.Delete(path, recursive);
        }

        /// <summary>
        /// Copies a file from old path to new path.
        /// </summary>
        /// <param name="sourceFilePath"></param>
        /// <param name="destFilePath"></param>
        /// <returns>true on successful copy, false otherwise</returns>
        public bool Copy(string sourceFilePath, string destFilePath)
        {
            var status = true;
            try
            {
                // This overload never overwrites an existing destination; a taken name returns
                // false.
                status = CopyAndOverwrite(sourceFilePath, destFilePath, false);
            }
            catch
            {
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Returns creationTime of file in UTC.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public DateTime GetCreationTimeInUtc(string filePath)
        {
            // The local time from File.GetCreationTime is converted to UTC, so it follows the
            // machine's time zone rules.
            return File.GetCreationTime(filePath).ToUniversalTime();
        }

        /// <summary>
        /// returns last write time in UTC
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public DateTime GetLastWriteTimeInUtc(string filePath)
        {
            return File.GetLastWriteTime(filePath).ToUniversalTime();
        }

        public string Substring(string path, int startIndex)
        {
            return path.Substring(startIndex);
        }

        public double ConvertByteToMegaByte(double bytes)
        {
            double megaBytes = 0;
            if (bytes > 0)
            {
                // Binary units: 1 MB is 1024 * 1024 = 1048576 bytes, e.g. 2097152 bytes gives 2.0.
                // Zero or negative input gives 0.
                megaBytes = bytes / (MEGABYTES_BYTES * MEGABYTES_BYTES);
            }

            return megaBytes;
        }

        public double ConvertMegaByteToBytes(double megabytes)
        {
            double bytes = 0;
            if (megabytes > 0)
            {
                // Inverse of the conversion above, e.g. 1.5 MB gives 1572864 bytes; zero or
                // negative gives 0.
                bytes = megabytes * (MEGABYTES_BYTES * MEGABYTES_BYTES);
            }

            return bytes;
        }

        /// <summary>
        /// Gets all the files name with its path for the given folder path.
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public string[] GetFiles(string folderPath)
        {
            // Null, not an empty array, when the folder does not exist or cannot be listed.
            string[] files = null;

            if (Directory.Exists(folderPath))
            {
                try
                {
                    files = Directory.GetFiles(folderPath);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("GetFiles", ex);
                }
            }

            return files;
        }

        /// <summary>
        /// Copy file from source to destination
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <param name="overwrite"></param>
        /// <returns></returns>
        public bool Copy(string source, string destination, bool overwrite = false)
        {
            bool status = true;
            try
            {
                File.Copy(source, destination, overwrite);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Copy Failed", ex);
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Retrieve directory path for all the folders inside a directory
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string[] GetDirectories(string path)
        {
            try
            {
                // Returns null for a file path or a missing path.
                if (IsDirectory(path))
                {
                    return Directory.GetDirectories(path);
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetDirectories", e);

            }
            return null;
        }

        public bool CreateZipFile(string zipFileName, string sourceDirectory, bool recurse)
        {
            bool bResult = true;

            try
            {
                // Always recurses, whatever recurse holds, and a null file filter takes every
                // file.
                new FastZip().CreateZip(zipFileName, sourceDirectory, true, null);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("CreateZipFile", ex);
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Gets the windows user account name.
        /// </summary>
        /// <returns></returns>
        public string GetWindowsUserAccountName()
        {
            string userName = string.Empty;
            try
            {
                // Queries the local machine's WMI namespace; the console user may be empty when
                // nobody is logged on interactively.
                ManagementScope scope = new ManagementScope(@"\\" + ".\\root\\cimv2");
                ObjectQuery query = new ObjectQuery("select * from win32_computersystem");
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
                {
                    foreach (ManagementObject process in searcher.Get())
                    {
                        userName = process["username"]?.ToString();
                    }
                    userName = userName?.Substring(userName.IndexOf(@"\", StringComparison.InvariantCulture) + 1);
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetWindowsUserAccountName", e);
            }
            return userName;
        }

        /// <summary>
        /// Computes the MD5 hash of the beginning of the file to import.
        /// </summary>
        /// <param name="path">The file path.</param>
        /// <returns></returns>
        public string ComputeMD5HashForImport(string path)
        {
            // The buffer is always READ_FILE_LENGTH (102400) bytes and the whole buffer is hashed.
            // A 3-byte file is therefore hashed as its 3 bytes followed by 102397 zero bytes, and
            // files that share their first 102400 bytes get the same value.
            byte[] buffer = new byte[READ_FILE_LENGTH];
            // The stream is opened with FileShare.ReadWrite and up to four attempts, so a file
            // still held open by another writer can be fingerprinted.
            using (FileStream fileStream = OpenReadFileForImport(path))
            {
                // The length comes from a fresh FileInfo rather than the stream, and caps the read
                // so it never asks for more than the file holds.
                long fileLength = new FileInfo(path).Length;
                if (fileLength > READ_FILE_LENGTH)
                {
                    fileStream.Read(buffer, 0, READ_FILE_LENGTH);
                }
                else
                {
                    fileStream.Read(buffer, 0, (int)fileLength);
                }
            }

            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                // Result is the 16-byte digest as 32 uppercase hex characters with the dashes from
                // BitConverter removed.
                return BitConverter.ToString(md5.ComputeHash(buffer)).Replace("-", "");
            }
        }

        /// <summary>
        /// Gets the creation time for given file path.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public DateTime GetCreationTime(string filePath)
        {
            return File.GetCreationTime(filePath);
        }

        /// <summary>
        /// Gets the desktop executable file path.
        /// </summary>
        /// <returns></returns>
        public string GetFenlaZaFilePath()
        {
            var dllPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZenmeRex.exe");
            ZenmeRexLogger.Logger.LogDebug("FenlaZa Path: " + dllPath);
            return dllPath;
        }

        /// <summary>
        /// Move file from the Old Path to the new destination path.
        /// </summary>
        /// <param name="sourceFilePath">The source file path.</param>
        /// <param name="destFilePath">The dest file path.</param>
        /// <returns></returns>
        public bool Move(string sourceFilePath, string destFilePath)
        {
            try
            {
                File.Move(sourceFilePath, destFilePath);
                return true;
            }
            catch (Exception e)
            {
                // Fails when the destination already exists, since File.Move does not overwrite.
                ZenmeRexLogger.Logger.LogException("Move file failed: " + sourceFilePath, e);
                return false;
            }
        }

        /// <summary>
        /// Change the file Extension for sent file path
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileExtension"></param>
        /// <returns></returns>
        public string ChangeExtension(string filePath, string fileExtension)
        {
            return Path.ChangeExtension(filePath, fileExtension);
        }

        /// <summary>
        /// Gets the streamed image from local disk.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public byte[] GetPreviewFromDisk(string path)
        {
            if (!FileExists(path))
            {
                return null;
            }

            string fileExtension = Path.GetExtension(path).ToUpper();
            // Only JPG, BMP and PNG are loaded; any other extension returns null without opening
            // the file.
            if (fileExtension.Equals(".JPG") || fileExtension.Equals(".BMP") || fileExtension.Equals(".PNG"))
            {
                try
                {
                    using (var image = Image.FromFile(path))
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            // Saved in the image's own format so the bytes keep the original
                            // encoding, and the file lock taken by Image.FromFile ends when the
                            // image is disposed.
                            image.Save(memoryStream, image.RawFormat);
                            return memoryStream.ToArray();
                        }
                    }
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("Failed to Load File from " + path, e);
                    return null;
                }
            }

            return null;
        }

        #region Private methods

        [FilePathCleanser]
        private static FileStream OpenReadFileForImport(string path)
        {
            // The wait grows by 2000 ms after each failed open: 2, 4, 6 and 8 seconds, up to 20
            // seconds in total across the four attempts (i = 0..3).
            int delay = 2000;
            FileStream fileStream = null;

            for (int i = 0; i <= 3; i++)
            {
                try
                {
                    fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("OpenReadFileForImport", ex);
                    Thread.Sleep(delay);
                    delay += 2000;
                    continue;
                }
                // Reached only when File.Open succeeded; a failure skips this through continue.
                break;
            }

            // Null when every attempt failed.
            return fileStream;
        }

        /// <summary>
        /// Builds the database path.
        /// </summary>
        /// <returns></returns>
        private static string BuildDatabasePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), FileUtils.SELMETRA, FileUtils.ZENMEREX, FileUtils.ZENMEREX_DB_NAME);
        }

        /// <summary>
        /// Checks if valid path based on invalid path characters.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static bool IsValidPath(string path)
        {
            Regex invalidPathCharsRegex = null;
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            // Every character from Path.GetInvalidPathChars is escaped into one character class,
            // so any single one of them rejects the path.
            string strPattern = new string(Path.GetInvalidPathChars());
            invalidPathCharsRegex = new Regex("[" + Regex.Escape(strPattern) + "]");

            return !invalidPathCharsRegex.IsMatch(path);
        }

        /// <summary>
        /// Reads the DM configuration.
        /// </summary>
        /// <param name="dmConfigPath">The dm configuration file path.</param>
        /// <returns></returns>
        private DMConfig GetDMConfig(string dmConfigPath)
        {
            try
            {
                // A missing file yields an empty config, and a missing user list is replaced with
                // an empty one, so callers can add to it without null checks.
                DMConfig dMConfig = File.Exists(dmConfigPath) ? JsonConvert.DeserializeObject<DMConfig>(File.ReadAllText(dmConfigPath)) : new DMConfig();
                if (dMConfig.WindowsUserInfoList == null)
                {
                    dMConfig.WindowsUserInfoList = new List<WindowsUserInfo>();
                }

                return dMConfig;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Ex in GetDMConfig: ", e);
                // A config that cannot be parsed is discarded and replaced by an empty one in
                // memory.
                DeleteFile(dmConfigPath);
                return new DMConfig();
            }
        }

        private static bool CopyAndOverwrite(string src, string dest, bool overwrite)
        {
            var status = true;

            try
            {
                File.Copy(src, dest, overwrite);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("CopyAndOverwrite", e);
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Gets the dm version number from config file
        /// </summary>
        /// <param name="selmetraDirectory">FC_Data folder path</param>
        /// <returns></returns>
        private int GetCurrentDMVersion(string selmetraDirectory)
        {
            try
            {
                string commonAppData = GetSelmetraCommonProgramDataFolder();
                CreateDirectory(commonAppData);
                string dmConfigPath = Combine(commonAppData, "DMConfig.json");
                if (File.Exists(dmConfigPath))
                {
                    using (var reader = new StreamReader(dmConfigPath))
                    {
                        DMConfig dmConfig = JsonConvert.DeserializeObject<DMConfig>(reader.ReadToEnd());
                        var userInfo = dmConfig?.WindowsUserInfoList?.FirstOrDefault(x => x.FcDataPath == selmetraDirectory);
                        if (userInfo != null)
                        {
                            return userInfo.DMVersion;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetCurrentDMVersion", ex);
            }
            // Zero is returned when there is no file, no entry for this folder, or a read error.
            return 0;
        }

        #endregion

        /// <summary>
        /// Gets the acoustic measurements data folder.
        /// </summary>
        /// <returns></returns>
        public string GetAcousticMeasurementsPath()
        {
            return Combine(GetApplicationDataPath(), "AcousticMeasurements");
        }

        /// <summary>
        /// Get the Operating System Installed Drive path (ex: C:\)
        /// </summary>
        /// <returns></returns>
        public string GetOperatingSystemInstalledDrive()
        {
            string strCommandDrive = string.Empty;

            string commandPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
            if (!string.IsNullOrEmpty(commandPath))
            {
                // Returns the root of the system folder, e.g. "C:\"; stays empty when the system
                // folder is unknown.
                strCommandDrive = Directory.GetDirectoryRoot(commandPath);
            }

            return strCommandDrive;
        }
    }
}
