/*
 * Declares helper operations used during synchronization: hashing a file by its path, parsing a
 * Guid from a string, and building image previews for thermal and acoustic measurement details. It
 * also renders a bitmap from a file, fills caller-supplied lists with thermal image details, and
 * builds a local path for acoustic measurements from a detail id.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZenmeRex.CloudSyncronizer.BaseEntities.Default
{
    public interface IServiceHelperUtils
    {
        string GenerateFileHash(string fullFilePath);

        Guid GetGuid(string guid);

        ImagePreivewResult GetImagePreview(IToolManager toolManager, IMeasurementType type, IMeasurementDetail detail, TemparatureUnit tempUnit);

        /// <summary>
        /// This tempUnit is the protocol-buffer TEMP_UNIT enum, not the TemparatureUnit type that
        /// the preview methods take. isCameraModelTi100 defaults to false.
        /// </summary>
        Bitmap GetIs2Bitmap(string filename, bool includeTemperatureScale, Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT tempUnit, bool isCameraModelTi100 = false);

        /// <summary>
        /// Returns nothing. Results go into the four lists that the caller creates and passes in.
        /// </summary>
        void GetThermalImageDetails(IMeasurement data, List<IThermalImageDetails> lstThermalImageDetails, List<IThermalImagePhotoNotes> lstPhotoNotes, List<IThermalImageIRPhotoNotes> iRPhotoNotes, List<IThermalImagePreviewDetails> lstThermalImagePreviewDetails);

        ImagePreivewResult GetAcousticImagePreview(IMeasurementType type, IAcousticMeasurementDetail detail, TemparatureUnit tempUnit, IFileUtilInstance fileUtilInstance);

        string ConstructAcousticMeasurementsLocalPath(string detailId);
    }
}
