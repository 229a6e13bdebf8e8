namespace ZenmeRex.MeasurementSyncronizeService.Base.Default
{
    public partial class BaseCloudSyncronizerWrapper
    {
        /// <summary>
        /// The user's stored sync setting: 1 (InProgress) while cloud sync is set for the user,
        /// 0 (Complete) when it is not.
        /// </summary>
        public enum SyncState
        {
            Complete,
            InProgress
        }
    }
}
