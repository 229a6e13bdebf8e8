using ZenmeRex.ModelEntities.AcousticMeasurements.Default;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;

namespace ZenmeRex.Services.AcousticMeasurements.Interface
{
    /// <summary>
    /// Interface for converting json object to model
    /// </summary>
    public interface IAcousticMeasurementJsonToModelConverter : IDisposable
    {
        /// <summary>
        /// Convert Json Object to Model
        /// </summary>
        /// <param name="acousticMeasurementJsonData"></param>
        /// <param name="acousticMeasurementParsePath"></param>
        /// <param name="measurementId"></param>
        /// <param name="measurementTypeId"></param>
        /// <param name="filePath"></param>
        /// <param name="fcCloudMeasurement"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        IAcousticMeasurementGroup ConvertJsonObjectToModel(AcousticMeasurementJsonData acousticMeasurementJsonData, string acousticMeasurementParsePath, string measurementId, string measurementTypeId, string filePath, FcCloudMeasurement fcCloudMeasurement, string userId);

        /// <summary>
        /// Convert json object to detail model
        /// </summary>
        /// <param name="acousticMeasurementDetail"></param>
        /// <param name="acousticMeasurementJsonData"></param>
        /// <param name="acousticMeasurementParsePath"></param>
        /// <returns></returns>
        IAcousticMeasurementDetail ConvertJsonObjectToDetailModel(IAcousticMeasurementDetail acousticMeasurementDetail,
            AcousticMeasurementJsonData acousticMeasurementJsonData, string acousticMeasurementParsePath);

        /// <summary>
        /// Create acoustic measured text notes
        /// </summary>
        /// <param name="acousticMeasurementJsonData"></param>
        /// <param name="userId"></param>
        /// <param name="dateTime"></param>
        /// <param name="acousticMeasurementParsePath"></param>
        /// <returns></returns>
        IAcousticMeasurementTextNotes CreateAcousticMeasurementTextNotes(AcousticMeasurementJsonData acousticMeasurementJsonData, string userId, DateTime dateTime, string acousticMeasurementParsePath);

        /// <summary>
        /// Create acoustic measured photo notes
        /// </summary>
        /// <param name="photoNotes"></param>
        /// <param name="acousticMeasurementParsePath"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        IList<IAcousticMeasurementPhotoNotes> CreateAcousticMeasurementPhotoNotes(string[] photoNotes, string acousticMeasurementParsePath, DateTime dateTime);

        /// <summary>
        /// Method to rename extracted photo notes
        /// </summary>
        /// <param name="acousticMeasurementPhotoNotes"></param>
        /// <param name="measurementFolder"></param>
        void RenameExtractedPhotoNotes(IList<IAcousticMeasurementPhotoNotes> acousticMeasurementPhotoNotes, string measurementFolder);
    }
}
