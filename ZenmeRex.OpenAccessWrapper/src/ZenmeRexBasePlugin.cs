/*
 * Abstract base whose subclasses supply only a display name.
 */
namespace ZenmeRex.OpenAccessWrapper
{
    public abstract class ZenmeRexBasePlugin
    {
        public abstract string Name { get; }
    }
}
