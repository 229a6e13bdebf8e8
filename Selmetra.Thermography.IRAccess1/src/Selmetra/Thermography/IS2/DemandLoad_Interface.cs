using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IS2
{
    /// <summary>
    /// What a segment asks of the loader that owns it: the byte order of the file and the camera
    /// family that wrote it.
    /// </summary>
    internal interface DemandLoad_Interface
    {
        DataSerializer GetDataSerializer();
        TI_FAMILY GetDetectedTIDeviceFamily();
    }

    /// <summary>A described IS2 file: where its data comes from.</summary>
    internal abstract class IS2Descriptor
    {
        /// <summary>Describes the IS2 data of a stream; the descriptor owns the stream.</summary>
        public static IS2Descriptor OpenExistingIS2File(BufferedIO ioObject, ref int err)
        {
            return IS2FileDescriptor.OpenExistingIS2File(ioObject, ref err);
        }
    }
}
