/*
 * Creates the version 1 Nemesis calibration extension, handing host, device family and data
 * straight to the shared root reader.
 */
using Selmetra.Thermography.IRAccess;
using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    internal partial class NemesisCalDataExtension_V1
    {
        public NemesisCalDataExtension_V1(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle data)
            : base(dataHost, tiDeviceFamily, data)
        {
        }
    }
}
