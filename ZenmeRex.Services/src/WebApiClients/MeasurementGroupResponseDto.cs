/*
 * Response listing measurement groups, with optional lastModified and count values that nothing
 * here derives from the list.
 */
using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    public class MeasurementGroupResponseDto : ResponseDto
    {
        public List<MeasurementDto> measurementGroup { get; set; }
        public long? lastModified { get; set; }
        public int? count { get; set; }
    }
}
