/*
 * Exposes an image's Annotations object behind a disposable wrapper.
 */
using System;
using Selmetra.Thermography.SmartView.Components;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    public interface IAnnotationsContainerWrapper : IDisposable
    {
        Annotations Annotations { get; }
    }
}
