/*
 * Exposes an image's audio annotation container, its duration in milliseconds and a default file
 * name for export.
 */
using System;
using Selmetra.Thermography.SmartView.Components;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    public interface IAudioAnnotationContainerWrapper :IDisposable
    {
        IAudioAnnotationContainer AudioAnnotationContainer { get; }
        int DurationMs { get; }
        string DefaultAudioAnnotationExportFileName { get; }
    }
}
