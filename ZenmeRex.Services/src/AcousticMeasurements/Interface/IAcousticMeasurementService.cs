using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.BaseService.Interface;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;

namespace ZenmeRex.Services.AcousticMeasurements.Interface
{
    /// <summary>
    /// interface for acoustic measurement service
    /// </summary>
    public interface IAcousticMeasurementService : IBaseMeasurementService, IDisposable
    {
        /// <summary>
        /// check whether any changes happened
        /// </summary>
        bool IsDataModified { get; set; }

        /// <summary>
        /// Method to create measurement
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="userId"></param>
        /// <param name="originalName"></param>
        /// <param name="fcCloudMeasurement"></param>
        /// <returns></returns>
        IAcousticMeasurementImportResult CreateMeasurement(string filePath, string userId, string originalName, FcCloudMeasurement fcCloudMeasurement);

        /// <summary>
        /// Update the new path in sqlite database
        /// </summary>
        /// <param name="oldPath"></param>
        /// <param name="newPath"></param>
        /// <param name="isFcCloudEntry"></param>
        /// <returns></returns>
        bool UpdateMovedPath(string oldPath, string newPath, bool isFcCloudEntry);

        /// <summary>
        /// method to rename measurements in database after updation
        /// </summary>
        /// <param name="oldPath"></param>
        /// <param name="newPath"></param>
        /// <param name="isFcCloudEntry"></param>
        /// <param name="newOriginalName"></param>
        /// <returns></returns>
        bool RenameMeasurement(string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName);

        /// <summary>
        /// Method to delete parsed measurements
        /// </summary>
        /// <param name="pathList"></param>
        /// <returns></returns>
        bool DeleteAcousticMeasurements(IList<string> pathList);

        /// <summary>
        /// Delete acoustic measurement by detail Id
        /// </summary>
        /// <param name="measurementDetailId"></param>
        /// <returns></returns>
        bool DeleteAcousticMeasurementByDetailId(string measurementDetailId);

        /// <summary>
        /// Retrieve MeasurementPath By DetailId
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        string RetrieveMeasurementPathByDetailId(string detailId);

        /// <summary>
        /// Retrieve text notes by measurement id
        /// </summary>
        /// <param name="measurementId"></param>
        /// <returns></returns>
        IList<ITextNoteData> GetTextNotesByMeasurementId(string measurementId);

        /// <summary>
        /// Saves text note 
        /// </summary>
        /// <param name="textNote"></param>
        /// <returns></returns>
        bool CreateTextNoteAndUpdateMeasurementGroup(ITextNote textNote);

        /// <summary>
        /// Update text note
        /// </summary>
        /// <param name="textNote"></param>
        /// <returns></returns>
        bool UpdateTextNoteAndUpdateMeasurementGroup(ITextNote textNote);

        /// <summary>
        /// Retrieve AcousticPhotoNotes list using detailId
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        IList<IPhotoNote> GetAcousticPhotoNotes(string detailId);

        /// <summary>
        /// Delete acoustic textNote
        /// </summary>
        /// <param name="noteId"></param>
        /// <returns></returns>
        bool DeleteAcousticTextNote(string noteId);

        /// <summary>
        /// Delete acoustic photo note
        /// </summary>
        /// <param name="photoNoteId"></param>
        /// <returns></returns>
        bool DeleteAcousticPhotoNote(string photoNoteId);

        /// <summary>
        /// Create new photo note
        /// </summary>
        /// <param name="photoNote"></param>
        /// <returns></returns>
        bool CreatePhotoNoteAndUpdateMeasurementGroup(IPhotoNote photoNote);

        /// <summary>
        /// Update photo notes tied with acoustic measurement
        /// </summary>
        /// <param name="photoNote"></param>
        /// <returns></returns>
        bool UpdatePhotoNoteAndUpdateMeasurementGroup(IPhotoNote photoNote);

        /// <summary>
        /// Method to get acoustic measurement
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        IAcousticMeasurementTileData GetAcousticMeasurementData(string filePath);

        /// <summary>
        /// Retrieve AcousticMeasurementGroupId using detailId
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        string RetrieveAcousticMeasurementGroupId(string detailId);

        /// <summary>
        /// Retrieve AcousticTextNote By Id
        /// </summary>
        /// <param name="textNoteId"></param>
        /// <returns></returns>
        ITextNote GetAcousticTextNoteById(string textNoteId);

        /// <summary>
        /// Update status of acoustic measurements as deleted
        /// </summary>
        /// <param name="measurementDetailId"></param>
        /// <param name="dataStatus"></param>
        /// <returns></returns>
        bool UpdateAcousticMeasurementGroupWithDeletedStatus(string measurementDetailId, LocalDataStatus dataStatus);

        /// <summary>
        /// Mark the measurements as deleted, based on FilePath
        /// </summary>
        /// <param name="pathList"></param>
        /// <param name="isFcCloudEntry"></param> 
        /// <returns></returns>
        bool DeleteMeasurementsBasedOnPathForAcoustic(List<string> pathList, bool isFcCloudEntry);

        /// <summary>
        /// Retrieve AcousticPhotoNote By Id
        /// </summary>
        /// <param name="photoNoteId"></param>
        /// <returns></returns>
        IPhotoNote GetAcousticPhotoNoteById(string photoNoteId);

        /// <summary>
        /// update assetId into measurement meta table
        /// </summary>
        /// <param name="measurementDetailId"></param>
        /// <param name="assetId"></param>
        /// <param name="assetDescription"></param>
        /// <param name="modifiedDateTime"></param>
        /// <returns></returns>
        bool AssignAssetToMeasurement(string measurementDetailId, string assetId, string assetDescription, DateTime modifiedDateTime);

        /// <summary>
        /// Unassign assetId into measurement meta table
        /// </summary>
        /// <param name="measurementDetailId"></param>
        /// <param name="modifiedDateTime"></param>
        /// <returns></returns>
        bool UnAssignAssetToMeasurement(string measurementDetailId, DateTime modifiedDateTime);

        /// <summary>
        /// Retrieve acoustic measurement ids
        /// </summary>
        /// <param name="detailIds"></param>
        /// <returns></returns>
        IList<string> RetrieveMeasurementIdsByFilePaths(IList<string> detailIds);

        /// <summary>
        /// Method to retrieve acoustic image related info
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        List<ZenmeRex.ModelEntities.ReportGeneration.Default.KeyValueModel> GetAcousticImageInfo(string detailId);

        /// <summary>
        /// Method to check whether any one of acoustic measurement is not in non cloud
        /// </summary>
        /// <param name="measurementIds"></param>
        /// <returns></returns>
        bool IsAnyAcousticMeasurementInNonCloud(IEnumerable<string> measurementIds);
    }
}
