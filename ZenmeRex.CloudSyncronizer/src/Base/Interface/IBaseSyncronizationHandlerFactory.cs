namespace ZenmeRex.CloudSyncronizer.Base.Interface
{
    /// <summary>
    /// Common to the factories that create the syncronization handlers of one kind of data.
    /// </summary>
    public interface IBaseSyncronizationHandlerFactory
    {
    }
}
