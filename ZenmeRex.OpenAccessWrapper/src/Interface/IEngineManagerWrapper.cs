namespace ZenmeRex.OpenAccessWrapper.Interface
{
    /// <summary>
    /// Common contract of the camera engine manager wrappers.
    /// </summary>
    public interface IEngineManagerWrapper
    {
    }
}
