/*
 * Recognises image files by their upper-cased extension and creates directories, reporting success
 * as a bool instead of throwing.
 */
using System;
using System.Linq;
using System.IO;

namespace BriviFen.Utility
{
    internal class FileUtils
    {
        /// <summary>
        /// These are upper case with a leading dot, because they are compared against an
        /// upper-cased name; .IRB and .AVI are not in this list.
        /// </summary>
        internal static readonly string[] FileExtensions = { ".IS2", ".BMP", ".JPEG", ".IS3", ".JPG" };

        public const string IRB_FILE_EXTENSION = ".IRB";

        public const string IS2_FILE_EXTENSION = ".IS2";
        public const string IS3_FILE_EXTENSION = ".IS3";
        public const string AVI_FILE_EXTENSION = ".AVI";

        public const string BMP_FILE_EXTENSION = ".BMP";

        public const string JPEG_FILE_EXTENSION = ".JPEG";

        public const string JPG_FILE_EXTENSION = ".JPG";

        public static bool IsRecognizedImageFilename(string filename)
        {
            // Example: "shot.jpg" becomes "SHOT.JPG", which ends with ".JPG", so the result is
            // true; a null filename throws on ToUpper.
            return FileExtensions.Any((ext) =>
            {
                return filename.ToUpper().EndsWith(ext);
            });
        }

        public static bool CreateDirectory(string path)
        {
            // Returns true when the directory already exists or was just created; a null or empty
            // path, or any exception during creation, gives false.
            if (!String.IsNullOrEmpty(path))
            {
                try
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    return true;
                }
                catch (Exception) { return false; }
            }
            else { return false; }
        }
    }


}
