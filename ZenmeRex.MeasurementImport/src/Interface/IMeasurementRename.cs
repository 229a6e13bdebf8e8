/*
 * Contract for renaming a measurement from old and new paths and original names.
 */
using System;

namespace ZenmeRex.MeasurementImport.Interface
{
    public interface IMeasurementRename : System.IDisposable
    {
        bool RenameMeasurement(string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName, string oldOriginalName);
    }
}
