/*
 * Names the kinds of entity a conflict can concern. Unknown is value zero, so it is the default.
 */
namespace ZenmeRex.CloudSyncronizer.BaseEntities.Default
{
    public enum ConflictedEnitityType
    {
        Unknown,
        MeasurementDetail,
        MeasurementHeader,
        MeasurementGroup,
        Report
    }
}
