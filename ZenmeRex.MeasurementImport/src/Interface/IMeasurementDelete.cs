/*
 * Contract for marking measurements at the given paths as deleted, disposable by callers.
 */
using System.Collections.Generic;

namespace ZenmeRex.MeasurementImport.Interface
{
    public interface IMeasurementDelete : System.IDisposable
    {
        bool UpdateDeleteStatus(List<string> pathList, bool isFcCloudEntry);
    }
}
