using System;
using Selmetra.Thermography.SmartView.Components;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    /// <summary>
    /// Reports fusion-related details of a loaded image.
    /// </summary>
    public interface IFusionWrapper : IDisposable
    {
        /// <summary>
        /// To check whether image supports fusion
        /// </summary>
        bool SupportsFusion { get; }
    }
}
