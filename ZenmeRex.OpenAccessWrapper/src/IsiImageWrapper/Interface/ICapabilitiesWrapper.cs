/*
 * Reports whether audio annotations are supported, behind a disposable wrapper.
 */
using System;
using Selmetra.Thermography.SmartView.Components;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    public interface ICapabilitiesWrapper : IDisposable
    {
        bool AreAudioAnnotationsSupported { get; }
    }
}
