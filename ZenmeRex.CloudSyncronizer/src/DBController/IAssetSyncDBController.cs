/*
 * Keeps asset sync status per organization and data type. It can get, update or add a record, with
 * add taking the org id separately, and look up a record's integer id.
 */
using ZenmeRex.ModelEntities.CloudSyncronization;

namespace ZenmeRex.CloudSyncronizer.DBController
{
    public interface IAssetSyncDBController
    {
        IAssetSyncInformation GetAssetSyncStatusInformation(string orgID, SyncStatusInfoDataType dataType);

        bool UpdateAssetSyncStatusInformation(IAssetSyncInformation data);

        bool AddAssetSyncStatusInformation(IAssetSyncInformation data, string orgID);

        int GetAssetSyncStatusInformationId(IAssetSyncInformation data);
    }
}
