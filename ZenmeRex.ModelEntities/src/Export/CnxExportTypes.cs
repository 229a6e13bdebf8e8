/*
 * Export formats; they take the default numbers 0, 1 and 2.
 */
namespace ZenmeRex.ModelEntities.Export
{
    public enum CnxExportTypes
    {
        CSV,
        TSV,
        SSV
    }
}
