/*
 * Gathers the file-system helpers the rest of the program uses: extension checks, path building
 * for documents, reports, temp data and the local SQLite database, unique naming, copying,
 * deleting and hashing. Most path getters combine a special folder with fixed folder names, call
 * CreateDirectory, and on failure log and return an empty string rather than throw. The static
 * IsService, DataBasePath and DocumentPath properties hold shared state: GetLocalDbFilePath fills
 * DataBasePath and writes a small config file in the common documents folder, and
 * CheckIfDbPathUpdated reads it back. Consts can be used by the earlier array initializers because
 * they are compile-time values.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace ZenmeRex.Utils
{
    public static class FileUtils
    {
        /// <summary>
        /// Extensions accepted by IsRecognizedImageFilename; it includes the video and IS2/IS3
        /// formats but not PNG.
        /// </summary>
        private static readonly string[] FileExtensions = new[] { IS2_FILE_EXTENSION, BMP_FILE_EXTENSION, JPEG_FILE_EXTENSION, IS3_FILE_EXTENSION, JPG_FILE_EXTENSION, AVI_FILE_EXTENSION };
        /// <summary>
        /// Extensions accepted by IsFileExtensionOfImageType; it includes PNG but not IS2, IS3 or
        /// AVI.
        /// </summary>
        private static readonly string[] ImageFileExtensions = new[] { BMP_FILE_EXTENSION, JPEG_FILE_EXTENSION, JPG_FILE_EXTENSION, PNG_FILE_EXTENSION };

        /// <summary>
        /// Returns false for null or empty input, or for any path that contains even one character
        /// from the platform's invalid path character set.
        /// </summary>
        private static bool IsValidPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            // Check the characters aren't valid
            string invalidCharsRegex = new string(Path.GetInvalidPathChars());
            // Is there any part of the filename matching any of the invalid characters present?
            var pathIsUsingInvalidChars = new Regex(@"[" + Regex.Escape(invalidCharsRegex) + @"]");
            if (pathIsUsingInvalidChars.IsMatch(path))
                return false;

            return true;
        }

        [Veracode.Attributes.FilePathCleanser]
        private static FileStream OpenReadFile(string path)
        {
            return File.OpenRead(path);
        }

        public const string IRB_FILE_EXTENSION = ".IRB";
        public const string IS2_FILE_EXTENSION = ".IS2";
        public const string IS3_FILE_EXTENSION = ".IS3";
        public const string AVI_FILE_EXTENSION = ".AVI";
        public const string BMP_FILE_EXTENSION = ".BMP";
        public const string JPEG_FILE_EXTENSION = ".JPEG";
        public const string JPG_FILE_EXTENSION = ".JPG";
        public const string MP4_FILE_EXTENSION = ".MP4";
        public const string PNG_FILE_EXTENSION = ".PNG";
        public const string DOCUMNENT_FOLDER_NAME = "QUILLON";
        public const string DOCUMNENT_FILE_PREFIX = "Document_";
        public const string DOCUMENT_ANNOTATION = "ANNOTATION";
        public const string REPORTS_FOLDER_NAME = "REPORTS";
        public const string TEMP_FOLDER_NAME = "Temp";
        public const string USERS = "Users";
        public const string APPDATA = "AppData";
        public const string ROAMING = "Roaming";
        public const string SELMETRA = "Quillon";
        public const string ZENMEREX = "Quillon Link";
        public const string ZENMEREX_DB_NAME = "ZenmeRex.sqlite";
        public const string FOLDER_PATH = @"\";

        public const string DCOUMENTS = "Documents";
        public const string DB_PATHCONFIG_FILE = "DBPath.dat";
        public const string PHANTOM_MOVIES_FOLDER_NAME = "OnlineMovies";
        public const string PHANTOM_IMAGES_FOLDER_NAME = "OnlineImages";

        /// <summary>
        /// Length of the file prefix that ComputeMD5Hash reads, 100 × 1024 bytes.
        /// </summary>
        private const int READ_FILE_LENGTH = 102400;
        /// <summary>
        /// Step between size units in ConvertBytesToString, despite the name.
        /// </summary>
        private const int MEGABYTES_BYTES = 1024;

        /// <summary>
        /// Index into this array is the number of times the size was divided by 1024, so the
        /// largest unit is GB.
        /// </summary>
        private static readonly string[] SizeList = { "B", "KB", "MB", "GB" };

        public static bool IsRecognizedImageFilename(string filename)
        {
            // ToUpper makes the match case-insensitive, so "photo.jpg" matches ".JPG"; only the
            // ending is checked, not the content.
            return FileExtensions.Any(ext => filename.ToUpper().EndsWith(ext));
        }

        public static bool IsFileExtensionOfImageType(string filename)
        {
            return ImageFileExtensions.Any(ext => filename.ToUpper().EndsWith(ext));
        }

        /// <summary>
        /// Returns only a file name, not a full path. The name is free in hostFolder: the input
        /// name if no file by that name exists, else "name(2).ext", "name(3).ext" and so on.
        /// </summary>
        public static string GetUniqueFileName(string hostFolder, string fileName)
        {
            // Strip the path if it exists, we just want the filename with the ext
            //
            string uniqueFileName = Path.GetFileName(fileName);
            string destFile = Path.Combine(hostFolder, uniqueFileName);

            // Split the filename
            //
            string rawFileName = Path.GetFileNameWithoutExtension(fileName);
            string ext = Path.GetExtension(fileName);

            // Starts at 1 and is incremented before first use, so the first alternative name gets
            // (2).
            ulong increment = 1;

            while (File.Exists(destFile))
            {
                // Keeps the counter from wrapping past ulong.MaxValue.
                if (increment < ulong.MaxValue)
                {
                    increment++;
                }
                uniqueFileName = string.Format("{0}({1}){2}", rawFileName, increment, ext);
                destFile = Path.Combine(hostFolder, uniqueFileName);
            }

            return uniqueFileName;
        }

        public static string GetTempFileName(string fileName, string newMeasDetailFolderId)
        {
            // The folder is named by newMeasDetailFolderId under the user temp path and is created
            // if missing; the returned file path keeps only the name part of fileName.
            string srcTempPath = Path.Combine(Path.GetTempPath(), newMeasDetailFolderId);
            CreateDirectory(srcTempPath);
            return Path.Combine(srcTempPath, Path.GetFileName(fileName));
        }

        /// <summary>
        /// Hashes a fixed 102400-byte buffer, not the whole file. A shorter file leaves the rest of
        /// the buffer zero, and bytes past 100 KB are never read. The result is 32 uppercase hex
        /// characters with BitConverter's dashes removed.
        /// </summary>
        public static string ComputeMD5Hash(string path)
        {
            byte[] bytes = GetBytesExact(path, READ_FILE_LENGTH);

            using (var provider = new MD5CryptoServiceProvider())
            {
                return BitConverter.ToString(provider.ComputeHash(bytes)).Replace("-", "");
            }
        }

        /// <summary>
        /// Always returns an array of exactly count bytes. It reads at most count bytes, or the
        /// whole file when it is smaller, and leaves the remaining bytes zero.
        /// </summary>
        private static byte[] GetBytesExact(string path, int count)
        {
            byte[] bytes = new Byte[count];
            using (FileStream stream = OpenReadFile(path))
            {
                FileInfo info = new FileInfo(path);
                if (info.Length > count)
                {
                    stream.Read(bytes, 0, count);
                }
                else
                {
                    stream.Read(bytes, 0, (int)info.Length);
                }
            }

            return bytes;
        }

        /// <summary>
        /// Turns a forward-slash name such as "a/b/c.jpg" into segments that Path.Combine rejoins
        /// with the platform separator under syncLocation. Null or empty fileName gives null.
        /// </summary>
        public static string GetLocalFilePath(string syncLocation, string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return null;
            }

            var syncFileName = Path.Combine(fileName.Split('/'));

            return Path.Combine(syncLocation, syncFileName);
        }

        /// <summary>
        /// Divides by 1024 while the value is at least 1024 and a larger unit exists. For example,
        /// 5,000,000 becomes 4882.81 and then 4.77, giving "4.77 MB". Anything at or above 1024 GB
        /// stays in GB.
        /// </summary>
        public static string ConvertBytesToString(double bytes, string format = "{0:0.##} {1}")
        {
            int i;
            for (i = 0; bytes >= MEGABYTES_BYTES && i + 1 < SizeList.Length; i++, bytes /= MEGABYTES_BYTES)
            {
            }

            // The current culture sets the decimal separator, and format receives the scaled value
            // as {0} and the unit as {1}.
            return string.Format(CultureInfo.CurrentCulture, format, bytes, SizeList[i]);
        }

        /// <summary>
        /// Deletes the lines from a file
        /// </summary>
        /// <param name="path">Path of the file</param>
        /// <param name="line">Line number 1</param>
        /// <param name="secondLine">Line number 2</param>
        public static void DeleteLineFromFile(string path, int line, int secondLine = -1)
        {
            var stringBuilder = new StringBuilder();

            using (var streamReader = new StreamReader(path))
            {
                int lineNumber = 0;
                while (!streamReader.EndOfStream)
                {
                    lineNumber++;

                    // A skipped line must still be read, or the reader would not advance and the
                    // same text would count as the next line.
                    if (lineNumber == line || lineNumber == secondLine)
                    {
                        streamReader.ReadLine();
                    }
                    else
                    {
                        // Each StringWriter appends to the shared StringBuilder; disposing the
                        // writer leaves the builder's text in place.
                        using (var stringWriter = new StringWriter(stringBuilder))
                        {
                            stringWriter.WriteLine(streamReader.ReadLine());
                        }
                    }
                }
            }

            // The reader is closed before this point, so the file can be opened for overwrite.
            using (var sw = new StreamWriter(path))
            {
                sw.Write(stringBuilder.ToString());
            }
        }

        //remove string folder character that windows does not support in internal path 
        public static string StripInvalidFolderCharacters(string name)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            foreach (char invalidCharacter in invalidChars)
            {
                name = name.Replace(invalidCharacter.ToString(), "");
            }
            return name;
        }

        public static string GetUniqueTempPath()
        {
            // Only builds the path; the folder is not created.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        }

        //
        // Save Bitmap to the temporary directory and return the path of the saved bitmap.
        // If storing the bitmap to temporary directory not successful, return empty string.
        //
        public static string SaveTempBitmap(this System.Drawing.Bitmap bitmap, string filename)
        {
            var path = Path.GetTempPath();

            // Make a Jpeg filename from the original filename, keeping the same name.
            //
            var jpegName = Path.GetFileNameWithoutExtension(filename) + ".jpeg";

            // Get a unique filename for the tempt image,
            // if a file of same name already exists at the path
            //
            var uniqueFileName = GetUniqueFileName(path, jpegName);

            // Plain concatenation works because Path.GetTempPath returns a path ending in a
            // separator.
            var fullFilePath = path + uniqueFileName;

            // Write the temporary bitmap file into the application's temp directory
            //
            try
            {
                bitmap.Save(fullFilePath, ImageFormat.Jpeg);
            }
            catch { }

            if (!File.Exists(fullFilePath))
            {
                return string.Empty;
            }

            return fullFilePath;
        }

        public static string GetAppSpecialFilePath(string fileNme)
        {
            // Same application-data folder that BuildDatabasePath uses for the database file.
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SELMETRA, ZENMEREX), fileNme);
        }

        public static string GetDocumentSavePath(string subFolder)
        {
            try
            {
                // The Personal special folder is the user's documents folder.
                string defaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DOCUMNENT_FOLDER_NAME);

                if (!string.IsNullOrEmpty(subFolder))
                    defaultPath = Path.Combine(defaultPath, subFolder);

                // The return value is ignored, so a folder that already exists is fine.
                CreateDirectory(defaultPath);

                return defaultPath;
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetDocumentSavePath", ex);

                return string.Empty;
            }
        }

        /// <summary>
        /// An empty email gives the base folder itself, with no user subfolder.
        /// </summary>
        public static string GetSelmetraUserFolderPath(string email)
        {
            string path = GetSelmetraDirectoryPath();

            if (!string.IsNullOrEmpty(email))
            {
                path = Path.Combine(path, email);
            }

            return path;

        }
        public static string GetDocumentSaveFilePath(string filePath, string extension)
        {
            try
            {
                filePath = Path.Combine(filePath, TEMP_FOLDER_NAME);

                CreateDirectory(filePath);

                // Builds a file name from the current time to the millisecond. FFF drops trailing
                // zeros of the fraction, so names are 14 to 17 digits long, and two calls within
                // the same millisecond produce the same name.
                return Path.Combine(filePath, DOCUMNENT_FILE_PREFIX + DateTime.Now.ToString("yyyyMMddHHmmssFFF") + extension);
            }
            catch
            {
                // Fallback path goes straight into the documents folder, without the Temp
                // subfolder.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DOCUMNENT_FILE_PREFIX + DateTime.Now.ToString("yyyyMMddHHmmssFFF") + extension);
            }
        }

        /// <summary>
        /// Returns the REPORTS folder path, not a file path.
        /// </summary>
        public static string GetCompanyLogoSaveFilePath(string measFolderPath)
        {
            string defaultPath = Path.Combine(measFolderPath, REPORTS_FOLDER_NAME);

            CreateDirectory(defaultPath);

            return defaultPath;
        }

        public static void RemoveReadOnlyAttribute(string filePath)
        {
            var attributes = File.GetAttributes(filePath);

            // Clears only the read-only bit and keeps every other attribute.
            if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                //Remove read-only attribute
                File.SetAttributes(filePath, attributes & ~FileAttributes.ReadOnly);
            }
        }
        /// <summary>
        /// Copies the file in 32 KB chunks while both files are held with FileShare.None. The
        /// destination is created or truncated. Errors are logged and not rethrown, and nothing
        /// reports success to the caller.
        /// </summary>
        public static void SafeCopy(string oldPath, string newPath)
        {
            FileStream src = null;
            FileStream dst = null;

            try
            {
                src = CreateFileStream(oldPath, FileMode.Open, FileAccess.Read, FileShare.None);
                dst = CreateFileStream(newPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);

                var data = new byte[32768];
                int read;

                while ((read = src.Read(data, 0, data.Length)) > 0)
                {
                    dst.Write(data, 0, read);
                }
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("SafeCopy", ex);
            }
            finally
            {
                // Each stream is closed only if it was opened, so a failure opening the source
                // leaves no destination file behind.
                if (src != null)
                {
                    src.Close();
                    src.Dispose();
                }
                if (dst != null)
                {
                    dst.Close();
                    dst.Dispose();
                }
            }
        }

        /// <summary>
        /// Uses overwrite false, so an existing destination makes the copy fail and return false.
        /// </summary>
        public static bool Copy(string src, string dest)
        {
            var success = true;

            try
            {
                success = CopyAndOverwrite(src, dest, false);
            }
            catch
            {
                success = false;
            }

            return success;
        }

        public static string GetReportsSavePath(string currentUser)
        {
            try
            {
                string defaultPath = GetReportLocation(currentUser);

                // Creates the per-user reports folder under the database folder; GetReportLocation
                // throws if the database path has an unexpected form, and the catch then returns
                // an empty string.
                CreateDirectory(defaultPath);

                return defaultPath;
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetReportsSavePath", ex);

                return string.Empty;
            }
        }

        public static string GetAppTempPath()
        {
            try
            {
                string defaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), TEMP_FOLDER_NAME);

                CreateDirectory(defaultPath);

                return defaultPath;
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetAppTempPath", ex);

                return string.Empty;
            }
        }

        [Veracode.Attributes.FilePathCleanser]
        public static bool CreateDirectory(string path)
        {
            try
            {
                if (Path.IsPathRooted(path) && !Directory.Exists(path) && IsValidPath(path))
                {
                    Directory.CreateDirectory(path);

                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("CreateDirectory", ex);

                return false;
            }

            return false;
        }

        public static string[] GetFiles(string path)
        {
            return Directory.GetFiles(path);
        }

        public static bool DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);

                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("DeleteFile", ex);

                return false;
            }

            return false;
        }

        /// <summary>
        /// Deletes top-level files first, then each subfolder recursively, then the now-empty
        /// folder. An error partway through leaves whatever was not yet deleted and returns false.
        /// A missing folder also gives false.
        /// </summary>
        public static bool DeleteFolder(string path)
        {
            if (Directory.Exists(path))
            {
                DirectoryInfo directory = new DirectoryInfo(path);

                try
                {
                    foreach (FileInfo file in directory.GetFiles())
                    {
                        file.Delete();
                    }
                    foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                    {
                        subDirectory.Delete(true);
                    }
                    Directory.Delete(path, false);

                    return true;
                }
                catch (Exception ex)
                {
                    Logger.ZenmeRexLogger.Logger.LogException("DeleteFolder", ex);

                    return false;
                }
            }
            else { return false; }

        }

        public static string GetRandomFilePath(string extension)
        {
            // Returns only a name, not a path. GetRandomFileName already has a random extension of
            // its own, so the result has two dots, such as "xxxxxxxx.xxx.jpg".
            return Path.GetRandomFileName() + extension;
        }

        public static bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Set to true by CheckIfDbPathUpdated; it then makes GetLocalDbFilePath return
        /// DataBasePath without building it.
        /// </summary>
        public static bool IsService
        {
            get; set;
        }
        public static string DataBasePath
        {
            get; set;
        }

        public static string DocumentPath
        {
            get; set;
        }

        /// <summary>
        /// In service mode the stored value is returned as is, even when it is null. Otherwise the
        /// first call builds the application-data database path and writes the config file that
        /// ReadPathConfig and ReadDocumentPathFromConfig read.
        /// </summary>
        public static String GetLocalDbFilePath()
        {
            if (IsService)
            {
                return DataBasePath;
            }

            if (string.IsNullOrEmpty(DataBasePath))
            {
                DataBasePath = BuildDatabasePath();
                GeneratePathConfig();
            }

            return DataBasePath;
        }

        private static string BuildDatabasePath()
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SELMETRA, ZENMEREX), ZENMEREX_DB_NAME);
        }

        private static void GeneratePathConfig()
        {
            try
            {
                string value = BuildDatabasePath();

                // The FOLDER_PATH backslash joins the two folder names into one nested relative
                // segment. ReadPathConfig and GetCommonProgramDataFolder build the same folder.
                string commonAppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Quillon" + FOLDER_PATH + ZENMEREX);

                string path = Path.Combine(commonAppDataPath, DB_PATHCONFIG_FILE);

                CreateDirectory(commonAppDataPath);

                // The result of the delete is ignored; WriteAllText replaces any existing file in
                // any case.
                DeleteFile(path);

                string docPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                // The config file has two lines: the database path first, then the documents
                // folder. ReadPathConfig reads index 0 and ReadDocumentPathFromConfig reads index
                // 1.
                value = value + "\n" + docPath;

                File.WriteAllText(path, value);

            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GeneratePathConfig", ex);
            }

        }

        public static string ReadPathConfig()
        {
            try
            {
                string commonAppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Quillon" + FOLDER_PATH + ZENMEREX);

                string path = Path.Combine(commonAppDataPath, DB_PATHCONFIG_FILE);

                CreateDirectory(commonAppDataPath);

                if (File.Exists(path))
                {
                    // Returns the stored database path only if that database file still exists;
                    // otherwise it returns an empty string.
                    string dbPath = File.ReadAllLines(path)[0];

                    if (File.Exists(dbPath))
                    {
                        return dbPath;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }

            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("ReadPathConfig", ex);
            }

            return string.Empty;

        }

        public static string GetCommonProgramDataFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Quillon" + FOLDER_PATH + ZENMEREX);
        }

        public static string ReadDocumentPathFromConfig()
        {
            try
            {
                string commonAppDataPath = GetCommonProgramDataFolder();

                string path = Path.Combine(commonAppDataPath, DB_PATHCONFIG_FILE);

                CreateDirectory(commonAppDataPath);

                if (File.Exists(path))
                {
                    // A file with only one line makes this index throw; the catch below logs it
                    // and returns an empty string.
                    string configPath = File.ReadAllLines(path)[1];

                    if (!string.IsNullOrEmpty(configPath))
                    {
                        return configPath;
                    }
                    else
                        return string.Empty;
                }
                else
                {
                    return string.Empty;
                }

            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("ReadDocumentPathFromConfig", ex);
            }

            return string.Empty;

        }

        public static string GetPhantomMoviesSavePath()
        {
            try
            {
                string defaultPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DOCUMNENT_FOLDER_NAME), PHANTOM_MOVIES_FOLDER_NAME);

                CreateDirectory(defaultPath);

                return defaultPath;
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetPhantomMoviesSavePath", ex);

                return string.Empty;
            }
        }

        public static string GetPhantomCapturedImagesSavePath()
        {
            try
            {
                string defaultPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DOCUMNENT_FOLDER_NAME), PHANTOM_IMAGES_FOLDER_NAME);

                CreateDirectory(defaultPath);

                return defaultPath;
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("GetPhantomCapturedImagesSavePath", ex);

                return string.Empty;
            }
        }

        public static string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }

        public static string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// Does nothing when the source is missing; File.Move throws if the destination already
        /// exists.
        /// </summary>
        public static void RenameFile(string sourceFile, string destinationFile)
        {
            if (File.Exists(sourceFile))
            {
                File.Move(sourceFile, destinationFile);
            }
        }

        public static void DeleteAndRenameFile(string sourceFile, string destinationFile)
        {
            if (File.Exists(sourceFile))
            {
                // The existing destination is deleted first because File.Move does not overwrite.
                if (File.Exists(destinationFile))
                {
                    File.Delete(destinationFile);

                    File.Move(sourceFile, destinationFile);
                }
                else
                {
                    File.Move(sourceFile, destinationFile);
                }
            }
        }

        /// <summary>
        /// Switches the process to service mode before reading, so GetLocalDbFilePath never
        /// rebuilds the path or rewrites the config. Returns true only when the config names a
        /// database file that exists, and only then are DataBasePath and DocumentPath set.
        /// </summary>
        public static bool CheckIfDbPathUpdated()
        {
            IsService = true;

            var dbPath = ReadPathConfig();

            if (!string.IsNullOrEmpty(dbPath))
            {
                DataBasePath = dbPath;
                DocumentPath = ReadDocumentPathFromConfig();

                return true;
            }

            return false;
        }

        [Veracode.Attributes.FilePathCleanser]
        public static bool CopyAndOverwrite(string src, string dest, bool overwrite)
        {
            bool ret = true;
            try
            {
                // File.Copy throws when the destination exists and overwrite is false; that case
                // becomes a logged false return.
                File.Copy(src, dest, overwrite);
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("CopyAndOverwrite", ex);

                ret = false;
            }

            return ret;
        }

        [Veracode.Attributes.FilePathCleanser]
        public static byte[] ReadAllBytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        [Veracode.Attributes.FilePathCleanser]
        public static string CreateTempFileName()
        {
            // Path.GetTempFileName creates an empty file with the returned name, not just a name.
            return Path.GetTempFileName();
        }

        [Veracode.Attributes.FilePathCleanser]
        public static FileStream CreateFileStream(string newPath, FileMode fileMode, FileAccess fileAccess,
            FileShare fileShare)
        {
            return new FileStream(newPath, fileMode, fileAccess, fileShare);
        }

        public static string GetParentFolderFullPath(string path)
        {
            return Directory.GetParent(path).FullName;
        }

        public static string GetGrandParentFullPath(string path)
        {
            return Directory.GetParent(path).Parent.FullName;
        }

        public static string ReadFileContents(string path)
        {
            return FileExists(path) ? File.ReadAllText(path) : string.Empty;
        }

        /// <summary>
        /// Returns a full path in folderPath, trying "name (2).ext", then "name (3).ext" and so on
        /// by recursion until one does not exist. This naming has a space before the parenthesis,
        /// unlike GetUniqueFileName. The folder part of filePath is ignored.
        /// </summary>
        public static string ChangeNameForDuplicateFile(string folderPath, string filePath, int counter = 2)
        {
            var fileName = Path.GetFileNameWithoutExtension(filePath) + " (" + counter + ")" +
                           Path.GetExtension(filePath);

            string modifiedFilePath = Path.Combine(folderPath, fileName);

            if (File.Exists(modifiedFilePath))
            {
                modifiedFilePath = ChangeNameForDuplicateFile(folderPath, filePath, counter + 1);
            }

            return modifiedFilePath;
        }

        public static bool CreateCloudFolder(string email)
        {

            // Returns false when the folder already exists, since CreateDirectory reports only a
            // new creation.
            return CreateDirectory(Path.Combine(GetSelmetraUserFolderPath(email), "FC Cloud"));

        }

        public static bool IsDirectory(string path)
        {

            // Directory.Exists is false for files and missing paths, so only directories reach the
            // attribute check.
            if (!Directory.Exists(path))
            {
                return false;
            }
            var attr = File.GetAttributes(path);

            if (attr.HasFlag(FileAttributes.Directory))
            {
                return true;
            }

            return false;
        }

        public static DateTime GetCreationTime(string filePath)
        {
            // File times come in local time and are converted to UTC; the caller gets UTC values.
            return File.GetCreationTime(filePath).ToUniversalTime();
        }

        public static DateTime GetLastWriteTime(string filePath)
        {
            return File.GetLastWriteTime(filePath).ToUniversalTime();
        }

        public static string GetSelmetraDirectoryPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), CommonConstants.ZENMEREX_FOLDER);
        }

        public static string GetDBLocation()
        {
            // Returns the folder that holds the database: for example "C:\Data\ZenmeRex.sqlite"
            // becomes "C:\Data".
            var fileLocation = GetLocalDbFilePath();

            // Expects the path to end in "\\ZenmeRex.sqlite" (or the platform's separator before the
            // name). If that text is missing, IndexOf returns -1 and Substring throws.
            int index = fileLocation.IndexOf(@"\" + ZENMEREX_DB_NAME, StringComparison.InvariantCulture);
            if (index < 0)
            {
                index = fileLocation.IndexOf(Path.DirectorySeparatorChar + ZENMEREX_DB_NAME, StringComparison.InvariantCulture);
            }
            return fileLocation.Substring(0, index);
        }

        public static string GetAssetLocation(string currentUser = "")
        {
            // Path.Combine skips an empty currentUser, so the default returns the Assets folder
            // itself.
            return Path.Combine(GetDBLocation(), "Assets", currentUser);
        }

        public static string GetReportLocation(string currentUser)
        {
            return Path.Combine(GetDBLocation(), REPORTS_FOLDER_NAME, currentUser);
        }

        public static string GetFcServiceHostFilePath()
        {
            var FCServiceHostPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FCServiceHost.exe");

            Logger.ZenmeRexLogger.Logger.LogDebug("FCServiceHost Path: " + FCServiceHostPath);
            return FCServiceHostPath;
        }

        public static void RemoveDMDatFile()
        {
            try
            {
                // DeleteFile already logs its own errors and returns false when the file is
                // missing; that result is not used.
                DeleteFile(Path.Combine(GetCommonProgramDataFolder(), "DMConfig.dat"));
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("RemoveDMDatFile", ex);

            }
        }

        public static string GetAcousticMeasurementsLocation(string detailId = "")
        {
            // With the default empty detailId the result is the AcousticMeasurements folder
            // itself; the folder is not created.
            return Path.Combine(GetDBLocation(), "AcousticMeasurements", detailId);
        }
    }
}
