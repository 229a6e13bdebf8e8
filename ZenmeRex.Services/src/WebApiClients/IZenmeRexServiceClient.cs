/*
 * Extends the base service client, with its login and current-user state, to cover measurement
 * groups, headers, details, reports, text notes and feature toggles. Almost every call is
 * synchronous. Group fetches page with offset and count, and modified fetches also take a long
 * timestamp.
 */
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Measurements;
using System.Threading.Tasks;

namespace ZenmeRex.Services.WebApiClients
{
    public interface IZenmeRexServiceClient : IBaseZenmeRexServiceClient
    {
        #region Measurement groups (i.e. the header) API calls

        MeasurementGroupResponseDto InsertMeasurementGroup_SC(MeasurementDto measurementGroup, bool details);

        MeasurementGroupResponseDto EditMeasurementGroup_SC(MeasurementDto measurementGroup, bool details);

        DeleteDto DeleteMeasurementGroup_SC(string measurementGroupId);
        #endregion

        #region Measurement Headers API Calls

        MeasurementHeaderResponceDto EditMeasurementHeader_SC(MeasurementHeaderDto measurementHeader);

        #endregion

        /// <summary>
        /// Inserting takes a batch DTO, while editing a detail takes a single detail DTO.
        /// </summary>
        MeasurementDetailResponseDto InsertMeasurementDetail(MeasurementDetailBatchDTO measurementDetail);

        MeasurementDetailResponseDto EditMeasurementDetail_SC(MeasurementDetailDto measurementDetail);

        MeasurementDetailListResponseDto GetMeasurementDetailByMeasurementHeaderID_SC(string measurementHeaderId);

        #region Report API Calls

        ReportListAPIResponse CreateReport_SC(ReportDTO reportDto);

        /// <summary>
        /// This is the only task-returning call here, and it takes no organization argument.
        /// </summary>
        Task<ReportsAPIResponseDto> GetReportsByOrganizationIdAsync_SC();

        #endregion

        /// <summary>
        /// Returns groups changed after the long ifModifiedSince value, one page of count items
        /// starting at offset.
        /// </summary>
        MeasurementGroupResponseDto GetModifiedMeasurements_SC(long ifModifiedSince, int offset, int count);

        MeasurementGroupResponseDto GetNewMeasurements_SC(int offset, int count);

        DeleteDto DeleteTextNote(string textNoteId);

        /// <summary>
        /// Returns the same FeatureToggleResponseDto type that other clients use for feature flags.
        /// </summary>
        FeatureToggleResponseDto GetFeatureToggleFromService();
    }
}
