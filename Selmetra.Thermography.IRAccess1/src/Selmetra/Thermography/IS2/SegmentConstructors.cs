using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

// The constructors of the segment classes: each takes what its base class takes and creates
// the holders its fields are read through.
namespace Selmetra.Thermography.IS2
{
    internal partial class CameraAvailablePData
    {
        public CameraAvailablePData(DemandLoad_Interface loader)
            : base(loader)
        {
        }
    }

    internal partial class CameraInfoDataSegment
    {
        /// <summary>
        /// Each text field gets a holder of its own, so no two fields share one string instance.
        /// </summary>
        public CameraInfoDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_CompanyName = new StringHandle();
            m_ModelName = new StringHandle();
            m_LensDescription = new StringHandle();
            m_LensModelSerialNumber = new StringHandle();
        }
    }

    internal partial class ControlImageSegmentFlexCam
    {
        public ControlImageSegmentFlexCam(DemandLoad_Interface loader)
            : base(loader)
        {
        }
    }

    internal partial class GladiatorCenterBoxDataSegment
    {
        public GladiatorCenterBoxDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
        }
    }

    internal partial class ControlImageSegmentGladiator
    {
        public ControlImageSegmentGladiator(DemandLoad_Interface loader)
            : base(loader)
        {
        }
    }

    internal partial class DataSegmentWithConfiguration
    {
        /// <summary>
        /// Protected, so only derived segments build this; every segment deriving from it has a
        /// configuration holder from construction on.
        /// </summary>
        protected DataSegmentWithConfiguration(DemandLoad_Interface loader)
            : base(loader)
        {
            m_ConfigData = new ConfigDataHandle();
        }
    }

    internal partial class IRMarkerSegment
    {
        /// <summary>
        /// Each marker kind derived from this class starts with its own label holder.
        /// </summary>
        protected IRMarkerSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_MarkerLabel = new StringHandle();
        }
    }

    internal partial class IRImageCoefficientsFlexCam
    {
        public IRImageCoefficientsFlexCam(DemandLoad_Interface loader)
            : base(loader)
        {
            m_coefficients = new FloatArrayHandle();
        }
    }

    internal partial class IRImageCoefficientsGladiator
    {
        public IRImageCoefficientsGladiator(DemandLoad_Interface loader)
            : base(loader)
        {
            // Passing null starts the holder without an object. The same applies to the null-built
            // holders in the Nemesis, Romulus and Pritara segments.
            m_UInverseSegments = new UInverseSegmentHandle(null);
        }
    }

    internal partial class IRImageInfoDataSegment
    {
        public IRImageInfoDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            // The four single markers and the five per-shape marker lists each need a separate
            // holder. Reusing one instance across fields would make them alias each other.
            m_centerPoint = new MarkerSegmentHandle();
            m_hotPoint = new MarkerSegmentHandle();
            m_coldPoint = new MarkerSegmentHandle();
            m_centerBox = new MarkerSegmentHandle();
            m_palScale = new PaletteScaleHandle();
            m_isoScale = new IsoScaleHandle();
            m_pointMarkers = new MarkerArrayHandle();
            m_rectMarkers = new MarkerArrayHandle();
            m_lineMarkers = new MarkerArrayHandle();
            m_ellipseMarkers = new MarkerArrayHandle();
            m_polygonMarkers = new MarkerArrayHandle();
        }
    }

    internal partial class IRSimpleImageInfoDataSegment
    {
        public IRSimpleImageInfoDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_coefficients = new FloatArrayHandle();
        }
    }

    internal partial class ImageColorAlarm
    {
        public ImageColorAlarm(DemandLoad_Interface loader)
            : base(loader)
        {
        }
    }

    internal partial class NemesisCalDataExtensionSegment
    {
        public NemesisCalDataExtensionSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_calDataExtension = new CalDataHandle(null);
        }
    }

    internal partial class NemesisImageInfoDataSegment
    {
        public NemesisImageInfoDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_imageInfo = new SmartHandle(null);
        }
    }

    internal partial class NemesisThumbnailDataSegment
    {
        public NemesisThumbnailDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_thumbnailData = new ThumbnailDataHandle(null);
        }
    }

    internal partial class PolygonMarkerSegment
    {
        public PolygonMarkerSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_Points = new PointArrayHandle();
        }
    }

    internal partial class ImageIsothermScale
    {
        public ImageIsothermScale(DemandLoad_Interface loader)
            : base(loader)
        {
        }
    }

    internal partial class PritaraImageInfoDataSegment
    {
        public PritaraImageInfoDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
        }
    }

    internal partial class TextDataSegment
    {
        public TextDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_keyAndData = new StringPair(false);
        }
    }

    internal partial class NemesisImageInfo_V1
    {
        public NemesisImageInfo_V1(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle data)
            : base(dataHost, tiDeviceFamily, data)
        {
        }
    }

    internal partial class RomulusImageInfo_V2
    {
        public RomulusImageInfo_V2(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle data)
            : base(dataHost, tiDeviceFamily, data)
        {
        }
    }

    internal partial class NemesisThumbnailDataRoot
    {
        protected NemesisThumbnailDataRoot(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle data)
            : base(dataHost, tiDeviceFamily, data)
        {
            m_thumbnailDataHeader = new MemoryBlockHandle();
        }
    }

    internal partial class FrameCacheEntry
    {
        public FrameCacheEntry()
        {
            // The block holder exists even for a free slot, so CacheFrame can reset it directly.
            packedData = new MemoryBlockHandle();
            // -1 marks the slot as free. CacheFrame fills a -1 slot before evicting anything, and
            // GetFramePointer never serves a negative frame index.
            frameNum = -1;
        }
    }

    internal partial class RomulusThumbnailDataSegment
    {
        public RomulusThumbnailDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_thumbnailData = new ObjectHandle(null);
        }
    }

    internal partial class PDataSegment
    {
        public PDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_availableDataBlock = new MemoryBlockHandle();
        }
    }

    internal partial class PritaraTempDataSegment
    {
        public PritaraTempDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_unpackedData = new MemoryBlockHandle();
            m_TemperatureTable = new LookupTable();
            m_EnergyTable = new LookupTable();
        }
    }

    internal partial class TDataSegment
    {
        public TDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_unpackedData = new MemoryBlockHandle();
            m_TemperatureTable = new LookupTable();
            m_EnergyTable = new LookupTable();
        }
    }

    internal partial class TDataSegment_Movie
    {
        public TDataSegment_Movie(DemandLoad_Interface loader)
            : base(loader)
        {
            // The cache is created fully populated by NewFrameCache and owned by this handle,
            // which Dispose releases last.
            m_frameCache = new OwnedHandle(NewFrameCache());
            m_decompressor = new HuffmanDecompressor();
            // Both tables start empty. EnergyFromTempC and TempCFromEnergy call InitTempTable on
            // first use, while the temperature table holds nothing.
            m_TemperatureTable = new LookupTable();
            m_EnergyTable = new LookupTable();
        }
    }

    internal partial class YDataSegment
    {
        public YDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_decompressedPixelData = new MemoryBlockHandle();
        }
    }

    internal partial class PritaraThumbnailDataSegment
    {
        public PritaraThumbnailDataSegment(DemandLoad_Interface loader)
            : base(loader)
        {
            m_thumbnailData = new ThumbnailRootHandle(null);
        }
    }

    internal partial class RomulusThumbnailDataRoot
    {
        protected RomulusThumbnailDataRoot(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle data)
            : base(dataHost, tiDeviceFamily, data)
        {
            m_thumbnailDataHeader = new MemoryBlockHandle();
            // The header and the rotated copy are separate blocks, so writing one never overwrites
            // the other.
            m_thumbnailDataRotated = new MemoryBlockHandle();
        }
    }

    internal partial class PritaraThumbnailDataRoot
    {
        protected PritaraThumbnailDataRoot(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle data)
            : base(dataHost, tiDeviceFamily, data)
        {
            m_thumbnailDataHeader = new MemoryBlockHandle();
            m_thumbnailDataRotated = new MemoryBlockHandle();
        }
    }

    internal partial class ConfigData
    {
        public ConfigData()
        {
            m_ConfigItems = new StringPairArrayHandle();
        }
    }

    internal partial class TDataSegment_Movie
    {
        /// <summary>The cache of decoded frames: a few free slots (frame -1).</summary>
        private static FrameCacheList NewFrameCache()
        {
            // Four slots is the whole cache. CacheFrame never adds entries; it reuses a free slot
            // or evicts the lowest frame number, so at most four decoded frames are held at once.
            const int slots = 4;
            FrameCacheList cache = new FrameCacheList(slots, slots, 0);
            int err = 0;
            // All slots are added now because CacheFrame only reassigns existing entries.
            for (int i = 0; i < slots; i++)
                cache.Add(new FrameCacheEntry(), ref err);
            return cache;
        }
    }
}
