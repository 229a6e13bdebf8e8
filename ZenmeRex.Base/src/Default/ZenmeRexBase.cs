/*
 * Empty abstract root class whose protected constructor allows creation only through subclasses.
 */
namespace ZenmeRex.Base.Default;

public abstract class ZenmeRexBase
{
    protected ZenmeRexBase()
    {
        
    }
}
