/*
 * Empty abstract helper layer over the root base class, created only by subclasses.
 */
namespace ZenmeRex.Base.Default;

public abstract class ZenmeRexHelperBase : ZenmeRexBase
{
    protected ZenmeRexHelperBase()
    {
        
    }
}
