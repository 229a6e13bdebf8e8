/*
 * Outcome of importing one acoustic measurement file: the ImportFileResult value plus model,
 * serial number, measurement id and asset details.
 */
namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementImportResult
    {
        string ModelName { get; set; }
        string MeasurementId { get; set; }
        string SerialNumber { get; set; }
        ImportFileResult ImportFileResult { get; set; }
        string AssetType { get; set; }
        string AssetName { get; set; }
    }
}
