/*
 * Holds no state; its only member is an empty constructor.
 */
using Selmetra.Thermography.SmartView.WebUpdate;

namespace ZenmeRex.OpenAccessWrapper
{
    public class ZenmeRexOpenAccess
    {
        public ZenmeRexOpenAccess()
        {
        }
    }
}
