namespace ZenmeRex.MeasurementSyncronizeService.Default
{
    /// <summary>
    /// Stored with the user once the history of cloud measurements has been taken down.
    /// </summary>
    public enum HistoryLoadedStatus
    {
        loaded = 1
    }
}
