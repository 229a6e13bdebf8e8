/*
 * Declares the conversions between local model entities and the DTOs exchanged through the web API
 * client. It covers measurement groups, headers and details, notes, reports, assets and their
 * related records, and the Cnx and acoustic measurement shapes. Most DTO-to-model methods are
 * ConvertFromDto overloads, so the static type of the argument decides which conversion runs.
 * Model-to-DTO methods use ConvertTo names instead.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.WebApiClients;
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.BaseEntities
{
    public interface IDataConverter
    {
        MeasurementDto ConvertToMeasurementDtoWithOnlyHeader(IMeasurement measurementCollection, bool includeHeader);

        /// <summary>
        /// includeCollections lets one header be converted with or without its child collections.
        /// </summary>
        MeasurementHeaderDto ConvertToDto(IMeasurementHeader measurementHeader, bool includeCollections);

        MeasurementDetailDto ConvertToDto(IMeasurementDetail measurementDetail);

        /// <summary>
        /// Produces the batch-form DTO, a different type from the MeasurementDetailDto returned by
        /// the ConvertToDto overload above.
        /// </summary>
        MeasurementDetailBatchDTO ConvertToBatchDto(IMeasurementDetail measurementDetail);

        IMeasurement ConvertFromDto(MeasurementDto measurement);

        MeasurementHeader ConvertFromDto(MeasurementHeaderDto measurementHeader);

        MeasurementDetail ConvertFromDto(MeasurementDetailDto measurementDetail);

        /// <summary>
        /// Unlike the single-argument overload, this one also receives the parent header DTO, so
        /// header-level data is at hand while the detail is built.
        /// </summary>
        MeasurementDetail ConvertFromMeasurementDetailDto(MeasurementDetailDto measurementDetail, MeasurementHeaderDto headerDto);

        /// <summary>
        /// Besides the report DTO, it needs the user's name, id and email, the measurement folder
        /// path and an object status id. All of these are strings, so their order is not checked by
        /// the compiler.
        /// </summary>
        ZenmeRex.ModelEntities.ReportGeneration.Report ConvertFromDto(ReportDTO report, string userName, string userID, string email, string measFolderPath, string objectstatusID);

        MeasurementTest ConvertFromDto(MeasurementTestDto measurementTest);
        TextNote ConvertFromDto(TextNoteDto textNote);
        TextNoteDto ConvertToDto(ITextNote textNote);
        VoiceNote ConvertFromDto(VoiceNoteDto voiceNote);
        /// <summary>
        /// Goes the other way from the report ConvertFromDto overload. It takes an organization id
        /// and a file name instead of user data.
        /// </summary>
        ReportDTO ConvertToCustomDto(IReport report, string organizationId, string fileName);

        AssetContainer ConvertFromDto(ContainerDto assetConatiner);
        ContainerDto ConvertToContainerDto(IAssetContainer assetContainer);
        ZenmeRex.ModelEntities.Assets.Defualt.Asset ConvertFromDto(AssetDto asset);
        AssetAlarm ConvertFromDto(AssetAlarmDto assetAlaram);
        ToolConfig ConvertFromDto(ToolConfigDto toolConfig);

        ViewMaker ConvertFromDto(ViewMarkerDto viewMarker);

        AssetSeverity ConvertFromDto(AssetSeverityDto assetSeverity);
        /// <summary>
        /// Two voice-note DTO types exist. VoiceNoteDto gives a VoiceNote, while VoiceNoteDTO,
        /// differing only in letter case, gives an AssetVoiceNote.
        /// </summary>
        AssetVoiceNote ConvertFromDto(VoiceNoteDTO voiceNote);
        CompositeView ConvertFromDto(CompositeViewDto compositeView);
        AssetFeed ConvertFromDto(AssetFeedDto assetFeed);
        AssetFeedChange ConvertFromDto(AssetFeedChangeDto assetFeed);
        /// <summary>
        /// Returns an interface, IMappedAssetDetail, rather than a concrete class.
        /// </summary>
        IMappedAssetDetail ConvertFromDto(AssetMeasurementHeaderDTO assetMeasurement);
        AssetDto ConvertToAssetDto(IAsset asset);
        AssetSeverityDto ConvertToAssetSeverityDto(IAssetSeverity severity);
        CompositeViewDto ConvertToCompositeViewDto(ICompositeView compositeView);

        #region CNX Namespace Conventions
        // CNX - Series Readings - Message Converters

        // DTO to Model
        IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> ConvertFromDtoGeneric(MeasurementDto measurement);
        /// <summary>
        /// Builds a generic header holding IEeVeeMeasurementDetail items. This is the level between
        /// the group from ConvertFromDtoGeneric and single details.
        /// </summary>
        IMeasurementHeader<IEeVeeMeasurementDetail> ConvertFromMeasurementHeaderDtoGeneric(MeasurementHeaderDto measurementHeaderDto);
        /// <summary>
        /// The model name and object status id come from the caller, not from the DTO.
        /// </summary>
        IEeVeeMeasurementDetail ConvertFromEeVeeMeasurementDetailsDto(EeveeMeasurementDetail eeVeeMeasurementDetailsDto, string modelName, string objectStatusId);

        // Model to DTO
        MeasurementDto ConvertCnxMeasurementToMeasurementDtoWithHeaderAndDetails(IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> measurementGroup, bool includeHeader);
        /// <summary>
        /// Model-to-DTO counterparts of the Cnx readers above, at header and detail level.
        /// </summary>
        MeasurementHeaderDto ConvertCnxMeasurementHeaderToDto(IMeasurementHeader<IEeVeeMeasurementDetail> measurementHeader);
        EeveeMeasurementDetail ConvertCnxMeasurementDetailToDto(IEeVeeMeasurementDetail measurementDetail);
        /// <summary>
        /// The ISeriesReadingComplexData produced here is the type that
        /// ICnxSeriesReadingDBController.CreateCnxLiveDataMeasurementDetail accepts.
        /// </summary>
        ISeriesReadingComplexData PrepareCnxSeriesReadings(MeasurementDetailDto dto);

        #endregion CNX Namespace Conventions


        /// <summary>
        /// Both inputs are nullable but the result is a non-nullable DateTime, so some value is
        /// returned even when both are null.
        /// </summary>
        System.DateTime ConvertMeasurementDetailModifiedDate(long? modifiedDate, long? createdDate);

        /// <summary>
        /// Like ConvertFromMeasurementDetailDto, this takes the parent header DTO alongside the BLE
        /// thermal detail.
        /// </summary>
        MeasurementDetail ConvertFromBleThermalMeasurementDetailDto(BleThermalMeasurementDetailDto bleMeasurementDetail, MeasurementHeaderDto headerDto);

        #region Acoustic Namespace Conventions
        /// <summary>
        /// Takes an organization id, which the thermal and Cnx model-to-DTO converters do not.
        /// </summary>
        MeasurementDto ConvertToAcousticMeasurementDto(IAcousticMeasurementGroup measurementGroup, bool includeHeader, string organizationId);
        /// <summary>
        /// The helper utilities are passed in per call rather than held by the converter.
        /// </summary>
        IAcousticMeasurementGroup ConvertFromAcousticMeasurementDto(MeasurementDto measurement, BaseEntities.Default.IServiceHelperUtils serviceHelperUtils);
        INonDevExpressReportData ConvertFromReportDto(ReportDTO reportDto);
        /// <summary>
        /// Receives the group under construction as its first argument together with the header
        /// DTO. fileDownloaded defaults to false.
        /// </summary>
        IAcousticMeasurementDetail ConvertFromAcousticMeasurementHeaderDto(IAcousticMeasurementGroup result, MeasurementHeaderDto headerDto, BaseEntities.Default.IServiceHelperUtils serviceHelperUtils, bool fileDownloaded = false);
        /// <summary>
        /// Returns nothing and works on files under measurementFolder for the given plots.
        /// </summary>
        void RenameExtractedPrpdPlots(IList<IAcousticMeasurementPlot> acousticMeasurementPlots, string measurementFolder);

        #endregion Acoustic Namespace Conventions
    }
}
