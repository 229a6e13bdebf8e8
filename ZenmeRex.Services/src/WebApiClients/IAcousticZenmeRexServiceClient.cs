/*
 * Extends the base service client, with its login and current-user state, to cover measurement
 * groups. It adds paged fetches of new or modified groups, inserts and edits that carry a details
 * flag, and deletes of groups and text notes.
 */
using ZenmeRex.ModelEntities.Membership;

namespace ZenmeRex.Services.WebApiClients
{
    public interface IAcousticZenmeRexServiceClient : IBaseZenmeRexServiceClient
    {
        MeasurementGroupResponseDto GetNewMeasurementsFromService(int offset, int count);

        /// <summary>
        /// The modified-since value is a long timestamp; offset and count page through the matching
        /// groups.
        /// </summary>
        MeasurementGroupResponseDto GetModifiedMeasurementsFromService(long isModifiedSinceTime, int offset, int count);

        MeasurementGroupResponseDto InsertMeasurementGroup_SC(MeasurementDto measurementGroup, bool details);

        MeasurementGroupResponseDto EditMeasurementGroup_SC(MeasurementDto measurementGroup, bool details);

        DeleteDto DeleteTextNote(string textNoteId);

        DeleteDto DeleteMeasurementGroup_SC(string measurementGroupId);
    }
}
