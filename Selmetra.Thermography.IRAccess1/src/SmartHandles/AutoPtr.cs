using System;

namespace SmartHandles
{
    /// <summary>
    /// Owning holder of one object, the shape of the handles in this folder: reset disposes the
    /// object held before (unless the same object is set again), release hands the object over
    /// without disposing it, and Dispose disposes the object held.
    /// </summary>
    internal class AutoPtr<T> : IDisposable where T : class
    {
        private T m_handle;

        public AutoPtr()
        {
        }

        public AutoPtr(T ptr)
        {
            m_handle = ptr;
        }

        public T get()
        {
            return m_handle;
        }

        public T op_MemberSelection()
        {
            return m_handle;
        }

        public void reset(T newPtr)
        {
            T current = m_handle;
            if (!ReferenceEquals(current, newPtr))
            {
                (current as IDisposable)?.Dispose();
                m_handle = newPtr;
            }
        }

        public void reset()
        {
            reset(null);
        }

        public T release()
        {
            T current = m_handle;
            m_handle = null;
            return current;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                reset(null);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>Holds a marker segment of an image.</summary>
    internal class MarkerSegmentHandle : AutoPtr<Selmetra.Thermography.IS2.IRMarkerSegment>
    {
        public MarkerSegmentHandle() { }
        public MarkerSegmentHandle(Selmetra.Thermography.IS2.IRMarkerSegment ptr) : base(ptr) { }
    }

    /// <summary>Holds a list of marker segments of one kind.</summary>
    internal class MarkerArrayHandle : AutoPtr<Selmetra.Thermography.LibSupport1.SegmentList>
    {
        public MarkerArrayHandle() { }
        public MarkerArrayHandle(Selmetra.Thermography.LibSupport1.SegmentList ptr) : base(ptr) { }
    }

    /// <summary>Holds the isotherm scale of an image.</summary>
    internal class IsoScaleHandle : AutoPtr<Selmetra.Thermography.IS2.ImageIsothermScale>
    {
        public IsoScaleHandle() { }
        public IsoScaleHandle(Selmetra.Thermography.IS2.ImageIsothermScale ptr) : base(ptr) { }
    }

    /// <summary>Holds a calibration lookup table (temperatures or energies).</summary>
    internal class LookupTable : AutoPtr<double[]>
    {
        public LookupTable() { }
        public LookupTable(double[] ptr) : base(ptr) { }
    }
}

namespace SmartHandles
{
    /// <summary>Holds the palette scale of an image.</summary>
    internal class PaletteScaleHandle : AutoPtr<Selmetra.Thermography.IS2.ImagePaletteScale>
    {
        public PaletteScaleHandle() { }
        public PaletteScaleHandle(Selmetra.Thermography.IS2.ImagePaletteScale ptr) : base(ptr) { }
    }
}

namespace SmartHandles
{
    /// <summary>Holds a bitmap.</summary>
    internal class BitmapHandle : AutoPtr<System.Drawing.Bitmap>
    {
        public BitmapHandle() { }
        public BitmapHandle(System.Drawing.Bitmap ptr) : base(ptr) { }
    }

    /// <summary>Holds a brush.</summary>
    internal class BrushHandle : AutoPtr<System.Drawing.Brush>
    {
        public BrushHandle() { }
        public BrushHandle(System.Drawing.Brush ptr) : base(ptr) { }
    }

    /// <summary>Holds a file descriptor while it is made.</summary>
    internal class IS2FileDescriptorHandle : AutoPtr<Selmetra.Thermography.IS2.IS2FileDescriptor>
    {
        public IS2FileDescriptorHandle() { }
        public IS2FileDescriptorHandle(Selmetra.Thermography.IS2.IS2FileDescriptor ptr) : base(ptr) { }
    }
}
