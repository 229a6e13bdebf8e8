/*
 * Answers prefix tests on paths: each method returns true only when the path begins with the given
 * folder path, using a plain StartsWith check with no normalisation of separators or trailing
 * slashes.
 */
using System;
using MeasurementImportWcfService.Helpers.Utils.FileUtils.Interface;

namespace MeasurementImportWcfService.Helpers.Utils.FileUtils.Default
{
    public class MeasurementImportServiceFileUtil : IMeasurementImportServiceFileUtil
    {
        public MeasurementImportServiceFileUtil()
        {
        }

        public bool IsFcCloudPath(string path, string selmetraCloudFolderPath)
        {
            // StartsWith(string) compares with the current culture and is case-sensitive, so a
            // prefix that differs only in letter case gives false; a null path throws.
            if (path.StartsWith(selmetraCloudFolderPath))
            {
                return true;
            }

            return false;
        }

        public bool IsRootFolderPath(string path, string mailIdFolderPath)
        {
            if (path.StartsWith(mailIdFolderPath))
            {
                return true;
            }

            return false;
        }
    }
}
