using System.Windows.Forms;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;

namespace ZenmeRex.Services.Tools
{
    /// <summary>
    /// A remote tool type that can also start a remote display.
    /// </summary>
    public interface IRemoteDisplayToolType : IRemoteToolType
    {
        /// <summary>
        /// Launches remote display on the corespond grid
        /// example: if the type if infrared it would display it on infrared radar 
        /// </summary>
        void LaunchRemoteDisplay();
    }
}
