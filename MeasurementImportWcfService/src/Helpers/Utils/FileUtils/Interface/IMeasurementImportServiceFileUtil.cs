/*
 * Path tests that compare a path against folder paths supplied by the caller.
 */
using System;

namespace MeasurementImportWcfService.Helpers.Utils.FileUtils.Interface
{
    public interface IMeasurementImportServiceFileUtil
    {
         bool IsFcCloudPath(String path,string selmetraCloudFolderPath);
         bool IsRootFolderPath(String path, String mailIdFolderPath);
    }
}
