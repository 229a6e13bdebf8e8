namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    /// <summary>
    /// What a client asked to be told about when it queued an asset request (1: new data).
    /// </summary>
    public enum NotifyMeasurementRealtimeClientState
    {
        NewMeasurement = 1
    }
}
