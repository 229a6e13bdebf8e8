namespace ZenmeRex.OpenAccessWrapper.Interface
{
    /// <summary>
    /// Streaming engine manager for the Phantom cameras; it adds nothing to the shared contract.
    /// </summary>
    public interface IPhantomEngineManagerWrapper : IStreamingEngineManagerWrapper, IEngineManagerWrapper
    {
    }
}
