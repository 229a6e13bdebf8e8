/*
 * Extends the base service client with measurement group calls: paged fetches of new groups,
 * fetches of groups modified after a timestamp, insert, edit and delete, text-note deletion, and
 * paged series readings for one header.
 */
using ZenmeRex.ModelEntities.Membership;

namespace ZenmeRex.Services.WebApiClients
{
    public interface ICnxZenmeRexServiceClient : IBaseZenmeRexServiceClient
    {
        MeasurementGroupResponseDto GetNewMeasurements(int offset, int count);
        MeasurementGroupResponseDto InsertMeasurementGroup_SC(MeasurementDto measurementGroup, bool details);
        DeleteDto DeleteMeasurementGroup_SC(string measurementGroupId);
        MeasurementGroupResponseDto EditMeasurementGroup_SC(MeasurementDto measurementGroup, bool details);
        MeasurementGroupResponseDto RetrieveCnxModifiedMeasurements_SC(long ifModifiedSince, int offset, int count);
        DeleteDto DeleteTextNote(string textNoteId);
        /// <summary>
        /// Pages the readings under one measurement header id; activeOnly narrows the request
        /// before offset and count apply.
        /// </summary>
        MeasurementDetailListResponseDto GetSeriesReadingListFromWebService(string measurementHeaderId, bool activeOnly, int offset, int count);
    }
}
