/*
 * Wraps a discovered SsdpDevice together with its camera serial, location and communication
 * channel; the serial and location can be set.
 */
using System;
using Selmetra.Thermography.SmartView.GeminiPlugIn;

namespace ZenmeRex.OpenAccessWrapper.Gemini.Interface
{
    public interface ISsdpDeviceWrapper : IDisposable
    {
        SsdpDevice Device { get; }

        string CameraSerial { get; set; }

        CameraCommChannel CommChannel { get; }

        string Location { get; set; }
    }
}
