namespace ZenmeRex.CloudSyncronizer.BaseEntities.Default
{
    /// <summary>
    /// Sync state kept with a report: None for a report made here, Recieved for one taken from the
    /// cloud.
    /// </summary>
    public enum ReportSyncStatus
    {
        None,
        Recieved
    }
}
