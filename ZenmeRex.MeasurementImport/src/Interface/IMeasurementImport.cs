/*
 * Contract for importing one measurement file, updating a measurement's stored path after a move,
 * and exposing the latest import's ids and asset details through a settable property.
 */
using System.Collections.Generic;
using ZenmeRex.ModelEntities;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Utils;
using System;

namespace ZenmeRex.MeasurementImport.Interface
{
    public interface IMeasurementImport
    {
        ImportFileResult ImportMeasurement_Ex(string userId, string filePath, string originalName, 
            Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, FcCloudMeasurement fcCloudMeasurement);

        bool UpdateMovedPath(string oldPath, string newPath, string oldOriginalFileName, string newOriginalFileName, bool isFcCloudEntry, bool isMarkedForDelete);

        Tuple<string, string, string, IImageAssetInfo> ImportResultWithAssetInfo { get; set; }
    }
}
