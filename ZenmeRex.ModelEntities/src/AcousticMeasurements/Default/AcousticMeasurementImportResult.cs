/*
 * Carries the outcome of importing one acoustic measurement file: the measurement id, model name,
 * serial number, asset type and name, and the ImportFileResult value for the file.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementImportResult : IAcousticMeasurementImportResult
    {
        public AcousticMeasurementImportResult()
        {
        }

        public string MeasurementId { get; set; }

        public string ModelName { get; set; }

        public string SerialNumber { get; set; }

        public ImportFileResult ImportFileResult { get; set; }

        public string AssetType { get; set; }

        public string AssetName { get; set; }
    }
}
