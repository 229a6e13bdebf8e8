/*
 * Kinds of data that a sync status record refers to; None is zero.
 */
namespace ZenmeRex.ModelEntities.CloudSyncronization
{
    public enum SyncStatusInfoDataType
    {
        None = 0,
        ThermalImage = 1,
        Cnx = 2,
        Acoustic = 3,
        Asset = 4,
        AssetContainer = 5
    }
}
