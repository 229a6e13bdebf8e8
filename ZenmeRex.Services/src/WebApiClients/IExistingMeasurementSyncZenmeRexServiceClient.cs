/*
 * Declares one call that fetches mapped asset details for an organization id, with the header ids
 * passed as a single string.
 */
namespace ZenmeRex.Services.WebApiClients
{
    public interface IExistingMeasurementSyncZenmeRexServiceClient : IBaseZenmeRexServiceClient
    {
        AssetMeasurementHeaderAPIResponse GetMappedAssetDetail(string organizationId, string measHedaerIdListString);
    }
}
