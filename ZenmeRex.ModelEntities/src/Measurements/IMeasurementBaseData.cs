/*
 * Core data for a measurement: capture and modification dates; group, type and detail ids; file
 * name and paths; asset and container names, ids and descriptions; model name and a cloud
 * measurement object.
 */
using ZenmeRex.Utils;
using System;

namespace ZenmeRex.ModelEntities.Measurements
{
    public interface IMeasurementBaseData
    {
        #region Date Captured

        DateTime DateCaptured { get; set; }

        DateTime DateModified { get; set; }

        string MeasurementGroupId { get; set; }

        string MeasurementTypeId { get; set; }

        string MeasurementDetailId { get; set; }

        string MeasurementFileName { get; set; }

        string MeasurementAssetName { get; set; }

        string MeasurementContainerPath { get; set; }

        /// <summary>
        /// A typed value held alongside the MeasurementTypeId string; nothing here keeps the two
        /// matched.
        /// </summary>
        MeasurementTypeVariants MeasurementType { get; set; }

        string ModelName { get; set; }

        FcCloudMeasurement FcCloudMeasurement { get; set; }

        string MeasFilePath { get; set; }

        string MeasurementAssetId { get; set; }

        string MeasurementAssetDescription { get; set; }

        string MeasAssetContainerId { get; set; }

        string MeasAssetContainerDescription { get; set; }

        #endregion Date Captured
    }
}
