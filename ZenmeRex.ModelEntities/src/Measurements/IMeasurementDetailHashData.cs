/*
 * Carries only a detail's identifier, object status and original file hash, a slim subset of
 * IMeasurementDetail.
 */
namespace ZenmeRex.ModelEntities.Measurements
{
    public interface IMeasurementDetailHashData
    {
        string MeasDetailId { get; set; }

        ObjectStatus ObjectStatus { get; set; }

        string OriginalFileHash { get; set; }
    }
}
