/*
 * Holders that settle who disposes image-layer objects: OwningHandle disposes its object when it
 * is replaced or when the holder is disposed, while DataInterfaceHandle only keeps a reference and
 * never disposes. Each named class below binds one of these two shapes to a single type, so a
 * field's type shows whether it owns what it points to.
 */
using System;
using System.Drawing.Drawing2D;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;

namespace SmartHandles
{
    /// <summary>
    /// Single-owner holder like the sensor handles: reset to another object disposes the held one,
    /// release hands it out, disposing the holder disposes what it still holds.
    /// </summary>
    internal class OwningHandle<T> : IDisposable where T : class
    {
        private T m_handle;

        public T get()
        {
            return m_handle;
        }

        public T op_MemberSelection()
        {
            return m_handle;
        }

        public void reset(T _new_ptr)
        {
            T current = m_handle;
            // With T a class, this compares references, so setting the same object again keeps it
            // alive instead of disposing it.
            if (current != _new_ptr)
            {
                (current as IDisposable)?.Dispose();
                m_handle = _new_ptr;
            }
        }

        /// <summary>
        /// After release the caller owns the object; the holder's Dispose then finds null and
        /// disposes nothing.
        /// </summary>
        public T release()
        {
            T ptr = m_handle;
            m_handle = null;
            return ptr;
        }

        public void Dispose()
        {
            (m_handle as IDisposable)?.Dispose();
            // Clearing the field makes a second Dispose call find null and do nothing.
            m_handle = null;
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>Holder of an interface to data a loader's segment owns: the segment is not disposed with it.</summary>
    internal class DataInterfaceHandle<T> : IDisposable where T : class
    {
        private T m_handle;

        public T get()
        {
            return m_handle;
        }

        public T op_MemberSelection()
        {
            return m_handle;
        }

        /// <summary>
        /// The previous interface is dropped, not disposed.
        /// </summary>
        public void reset(T _new_ptr)
        {
            m_handle = _new_ptr;
        }

        public void Dispose()
        {
            m_handle = null;
        }
    }

    internal class IRSensorHandle : OwningHandle<IRSensor> { }

    internal class ControlImageHandle : OwningHandle<Selmetra.Thermography.IRAccess1.ControlImage> { }

    internal class CoordinatesMapperHandle : OwningHandle<IRSensor2IRBitmapCoordinatesMapper> { }

    internal class BlendingLevelHandle : OwningHandle<BlendingLevel> { }

    internal class PaletteSettingsHandle : OwningHandle<IRPaletteScaleProxy> { }

    internal class IsothermSettingsHandle : OwningHandle<TempIsothermScaleProxy> { }

    internal class ColorAlarmSettingsHandle : OwningHandle<TempAlarmScaleProxy> { }

    internal class FOVControlHandle : OwningHandle<SensorFOV> { }

    internal class UInverseTableHandle : OwningHandle<UInverseTableBase> { }

    internal class NativeMatrixHandle : OwningHandle<Matrix> { }

    /// <summary>
    /// These three only borrow their interfaces, so disposing the handle leaves the data alive.
    /// </summary>
    internal class UpgradedFeaturesHandle : DataInterfaceHandle<IUpgradedFeaturesData> { }

    internal class CameraInfoHandle : DataInterfaceHandle<IIRCameraInfo2> { }

    internal class FlexCamHandle : DataInterfaceHandle<IIRImageInfo> { }
}

namespace SmartHandles
{
    internal class TCMapperHandle : OwningHandle<Selmetra.Thermography.IRImage.TCMapper> { }
}
