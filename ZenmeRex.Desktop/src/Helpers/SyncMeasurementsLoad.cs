namespace ZenmeRex.Desktop.Helpers
{
    /// <summary>
    /// Defines the <see cref="SyncLoadDataToUI" />.
    /// </summary>
    public delegate void SyncLoadDataToUI();

    /// <summary>
    /// Defines the <see cref="SyncMeasurementsLoad" />.
    /// </summary>
    public class SyncMeasurementsLoad
    {
        /// <summary>
        /// Defines the _syncStatusInstance.
        /// </summary>
        private static SyncMeasurementsLoad _syncStatusInstance;

        /// <summary>
        /// Defines the SyncMeasurementsLoadEvent.
        /// </summary>
        public event SyncLoadDataToUI SyncMeasurementsLoadEvent;

        /// <summary>
        /// Gets the SyncStatusInstance.
        /// </summary>
        public static SyncMeasurementsLoad SyncStatusInstance
        {
            // Lazy creation without a lock. Two threads reading this first at the same time could
            // each create an instance.
            get
            {
                if (_syncStatusInstance == null)
                {
                    _syncStatusInstance = new SyncMeasurementsLoad();
                }
                return _syncStatusInstance;
            }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="SyncMeasurementsLoad"/> class from being created.
        /// </summary>
        private SyncMeasurementsLoad()
        {
        }

        /// <summary>
        /// The RaiseSyncLoadMeasurementsEvent.
        /// </summary>
        public void RaiseSyncLoadMeasurementsEvent()
        {
            // The event is raised synchronously on the caller's thread, and nothing happens when
            // there are no subscribers.
            SyncMeasurementsLoadEvent?.Invoke();
        }
    }

    public delegate void AssetContainerUpdate();
}
