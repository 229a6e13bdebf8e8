/*
 * Bundles the group, header and detail identifiers of one measurement with its type, object status
 * id and local data status.
 */
namespace ZenmeRex.ModelEntities.Measurements
{
    public interface IMeasurementHeirarchyId
    {
        string MeasurementGroupId { get; set; }

        string MeasurementHeaderId { get; set; }

        string MeasurementDetailId { get; set; }

        string ObjectStatusId { get; set; }

        LocalDataStatus LocalDataStatus { get; set; }

        string MeasurementTypeId { get; set; }
    }
}
