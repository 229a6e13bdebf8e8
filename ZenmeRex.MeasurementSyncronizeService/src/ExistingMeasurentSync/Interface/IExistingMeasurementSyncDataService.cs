/*
 * Declares a lookup of the assets mapped to a set of measurement ids within an organization, with
 * the ids passed as a single string.
 */
using ZenmeRex.Services.WebApiClients;

namespace ZenmeRex.MeasurementSyncronizeService.ExistingMeasurentSync.Interface
{
    public interface IExistingMeasurementSyncDataService
    {
        AssetMeasurementHeaderAPIResponse GetMappedAssetsForMeasurementIds(string organizationId, string measHedaerIdListString);
    }
}
