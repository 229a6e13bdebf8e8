using System;
using System.Collections.Generic;

namespace ZenmeRex.Utils.Interface
{
    ///  <summary>
    ///  Interface class to check and create file and folder while launching application.
    ///  </summary>
    public interface IFileUtilInstance
    {
        #region Methods

        /// <summary>
        /// The given path <paramref name="path" />is checked if a file exists.
        /// </summary>
        /// <param name="path">input the path.</param>
        /// <returns>file exists or not.</returns>
        bool FileExists(string path);

        /// <summary>
        /// Returns whether the directory exist or not.
        /// </summary>
        /// <param name="path">input the path.</param>
        /// <returns>bool directory exists or not</returns>
        bool DirectoryExists(string path);

        /// <summary>
        /// Read all lines from the file.
        /// </summary>
        /// <param name="path">path location.</param>
        /// <returns>string array.</returns>
        string[] FileReadAllLines(string path);

        /// <summary>
        /// Delete the file specified.
        /// </summary>
        /// <param name="path">Path location of the locationfile.</param>
        /// <returns>bool indicating the file deleted or not.</returns>
        bool DeleteFile(string path);

        /// <summary>
        /// Combine the string passed
        /// </summary>
        /// <param name="data">data to combine.</param>
        /// <returns>returns string combine.</returns>
        string Combine(params string[] data);

        /// <summary>
        /// change the file name for duplicate file.
        /// </summary>
        /// <param name="folderPath">host folder directory.</param>
        /// <param name="filePath">full path of the file.</param>
        /// <param name="counter">counter to add if file exists in dir</param>
        /// <returns>new file name</returns>
        string ChangeNameForDuplicateFile(string folderPath, string filePath, int counter = 2);

        /// <summary>
        /// Checks if the sqlite file in public folder exists for the current window logged in user.
        /// </summary>
        /// <returns>file exists or not</returns>
        bool CheckIfSqliteFileCreatedForTheCurrentWindowsLoggedInuser();

        /// <summary>
        /// Sets the last write time.
        /// </summary>
        /// <param name="measurementFilePath">Mesurement File path</param>
        /// <param name="modifiedDateTime">Modified date and time</param>
        void SetLastWriteTime(string measurementFilePath, DateTime modifiedDateTime);

        /// <summary>
        /// Get the SelmetraCommonProgramDataFolder
        /// </summary>
        /// <returns>SelmetraCommonProgramDataFolder path</returns>
        string GetSelmetraCommonProgramDataFolder();

        /// <summary>
        /// Create a directory if not present.
        /// </summary>
        /// <param name="path">path to be created</param>
        /// <returns>bool if created success or failure.</returns>
        bool CreateDirectory(string path);

        /// <summary>
        /// Read contents of a file.
        /// </summary>
        /// <param name="path">file path</param>
        /// <returns>returns string</returns>
        string ReadFileContents(string path);

        /// <summary>
        /// Delete files in a directory, but without deleting the directory itself.
        /// </summary>
        /// <param name="path">directory path</param>
        /// <returns>Returns bool</returns>
        bool DeleteFilesInDirectory(string path);

        /// <summary>
        /// Returns special folder application data
        /// </summary>
        /// <returns>special folder application data</returns>
        string GetApplicationDataPath();

        /// <summary>
        /// Deletes the folder.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        /// <returns>returns bool</returns>
        bool DeleteFolder(string path, bool recursive);

        /// <summary>
        /// Gets the extension of the file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>extension of file</returns>
        string GetFileExtension(string filePath);

        /// <summary>
        /// Returns whether the folder or file
        /// </summary>
        /// <param name="path">file path or folder path</param>
        /// <returns>true if path is a file, false if path is a directory.</returns>
        bool IsDirectory(string path);

        /// <summary>
        /// Gets the name of the file without extension.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>name of file without extension</returns>
        string GetFileNameWithoutExtension(string filePath);

        /// <summary>
        /// Renames the specified file.
        /// </summary>
        /// <param name="sourceFile">The source file.</param>
        /// <param name="destinationFile">The destination file.</param>
        void RenameFile(string sourceFile, string destinationFile);

        /// <summary>
        /// Changes names of duplicated directories.
        /// </summary>
        /// <param name="folderPath">The directory path</param>
        /// <param name="dirName">Name of the dir.</param>
        /// <param name="counter">The counter - start of for loop - desktop duplicate naming pattern</param>
        /// <returns>
        /// new file name
        /// </returns>
        string ChangeDirectoryNameForDuplicateDirectory(string folderPath, string dirName, int counter = 2);

        /// <summary>
        /// Move a directory from local disk to FC cloud path
        /// </summary>
        /// <param name="cloudPath">The cloud path.</param>
        /// <param name="dirName">Name of the dir.</param>
        /// <param name="currentDirectory">The current directory.</param>
        void MoveDirectoryToFcCloud(string cloudPath, string dirName, string currentDirectory);

        /// <summary>
        /// Moves the files to fc cloud.
        /// </summary>
        /// <param name="cloudPath">The cloud path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="currentFile">The current file.</param>
        void MoveFilesToFcCloud(string cloudPath, string fileName, string currentFile);

        /// <summary>
        /// Checks if directory has any video files.
        /// </summary>
        /// <param name="path">path</param>
        /// <returns>boolen</returns>
        bool CheckIfDirectoryHasAnyVideoFiles(string path);

        /// <summary>
        /// Sets the values into the db
        /// </summary>
        /// <param name="isDMCompleted">if set to <c>true</c> [is dm completed].</param>
        /// <param name="dmVersion">The dm version.</param>
        /// <param name="isDMFailed">if set to <c>true</c> [is dm failed].</param>
        /// <param name="failedMeas">The failed meas.</param>
        void SetDMConfig(bool isDMCompleted, int dmVersion, bool isDMFailed = false, IList<string> failedMeas = null);
        /// <summary>
        /// Gets the user name and domain name using settings file
        /// </summary>
        WindowsUserInfo GetDMUserInfo();
        /// <summary>
        /// Check whether Data migration completed or notd
        /// </summary>
        /// <param name="selmetraDirectory">The selmetra directory.</param>
        /// <param name="dmVersion">The dm version.</param>
        /// <returns><c>true</c> if [is dm completed] [the specified selmetra directory]; otherwise, <c>false</c>.</returns>
        bool IsDMCompleted(string selmetraDirectory, int dmVersion);

        /// <summary>
        /// Checks whether the data Migration is in progress.
        /// </summary>
        /// <returns>bool</returns>
        bool IsDMInProgress();

        /// <summary>
        /// Gets the selmetra directory path.
        /// </summary>
        /// <returns>return string</returns>
        string GetSelmetraDirectoryPath();

        /// <summary>
        /// Moves the directory.
        /// </summary>
        /// <param name="sourceDirName">Name of the source dir.</param>
        /// <param name="destDirName">Name of the dest dir.</param>
        void DirectoryMove(string sourceDirName, string destDirName);

        /// <summary>
        /// Gets the files.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="searchoption">The searchoption.</param>
        /// <returns>file array</returns>
        string[] GetFiles(string path, string pattern, System.IO.SearchOption searchoption);

        /// <summary>
        /// Deletes the specified directory.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        void DirectoryDelete(string path, bool recursive);

        /// <summary>
        /// Copies the specified source file.
        /// </summary>
        /// <param name="sourceFilePath">The source file path.</param>
        /// <param name="destFilePath">The dest file path.</param>
        /// <returns>copied successfully or not</returns>
        bool Copy(string sourceFilePath, string destFilePath);

        /// <summary>
        /// Gets the creation time in UTC.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>file creation time</returns>
        DateTime GetCreationTimeInUtc(string filePath);

        /// <summary>
        /// Gets the last write time in UTC.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>file last write time</returns>
        DateTime GetLastWriteTimeInUtc(string filePath);

        /// <summary>
        /// Substrings from the specified index.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="startIndex">The start index.</param>
        /// <returns>returns the substring of given path after given index</returns>
        string Substring(string path, int startIndex);

        /// <summary>
        /// Gets the name of the directory.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>the directory name</returns>
        string GetDirectoryName(string path);

        /// <summary>
        /// Converts the byte to mega byte.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns>mega bytes equivalent</returns>
        double ConvertByteToMegaByte(double bytes);

        /// <summary>
        /// Converts the mega byte to bytes.
        /// </summary>
        /// <param name="megabytes">The megabytes.</param>
        /// <returns>bytes equivalent</returns>
        double ConvertMegaByteToBytes(double megabytes);

        /// <summary>
        /// Gets the files.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <returns>file path array</returns>
        string[] GetFiles(string folderPath);

        /// <summary>
        /// Copies the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        /// <param name="overwrite">if set to <c>true</c> [overwrite].</param>
        /// <returns>copy succesfully or not</returns>
        bool Copy(string source, string destination, bool overwrite = false);

        /// <summary>
        /// Gets the directories.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>file array</returns>
        string[] GetDirectories(string path);

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>file name</returns>
        string GetFileName(string path);

        /// <summary>
        /// Creates the file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>file created or not</returns>
        bool CreateFile(string fileName);

        /// <summary>
        /// Computes the md5 hash for import.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>returns the md5 hash</returns>
        string ComputeMD5HashForImport(string path);

        /// <summary>
        /// Gets the creation time.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>creation time</returns>
        DateTime GetCreationTime(string filePath);

        /// <summary>
        /// Creates the zip file.
        /// </summary>
        /// <param name="zipFileName">Name of the zip file.</param>
        /// <param name="sourceDirectory">The source directory.</param>
        /// <param name="recurse">if set to <c>true</c> [recurse].</param>
        /// <returns>true if file created</returns>
        bool CreateZipFile(string zipFileName, string sourceDirectory, bool recurse);

        /// <summary>
        /// Gets the name of the window user account.
        /// </summary>
        /// <returns>window user name</returns>
        string GetWindowsUserAccountName();

        /// <summary>
        /// Gets the fc desktop file path.
        /// </summary>
        /// <returns>fc desktop file path</returns>
        string GetFenlaZaFilePath();

        /// <summary>
        /// Moves the specified source file.
        /// </summary>
        /// <param name="sourceFilePath">The source file path.</param>
        /// <param name="destFilePath">The dest file path.</param>
        /// <returns>true if file moved</returns>
        bool Move(string sourceFilePath, string destFilePath);

        /// <summary>
        /// Changes the extension.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="fileExtension">The file extension.</param>
        /// <returns>changed file name</returns>
        string ChangeExtension(string filePath, string fileExtension);

        /// <summary>
        /// Gets the preview from disk.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>bytes array</returns>
        byte[] GetPreviewFromDisk(string path);

        /// <summary>
        /// Gets the path from registry.
        /// </summary>
        /// <returns>registry path</returns>
        string GetAcousticMeasurementsPath();

        /// <summary>
        /// Gets the drive of the Operating System installed.
        /// </summary>
        /// <returns>string</returns>
        string GetOperatingSystemInstalledDrive();

        #endregion Methods
    }

}
