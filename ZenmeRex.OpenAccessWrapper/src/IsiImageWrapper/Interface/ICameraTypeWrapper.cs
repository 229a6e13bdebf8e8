/*
 * Exposes the camera type enumeration value behind a disposable wrapper.
 */
using System;
using Selmetra.Thermography.SmartView.Interfaces.CameraTypes;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    public interface ICameraTypeWrapper : IDisposable
    {
        CameraType_enum CameraType { get; }
    }
}
