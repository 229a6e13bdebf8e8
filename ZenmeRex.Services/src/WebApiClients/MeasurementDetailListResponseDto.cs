/*
 * Response carrying a list of measurement details, a nullable Status of its own and a separate
 * detail count.
 */
using System.Collections.Generic;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.WebApiClients
{
    public class MeasurementDetailListResponseDto : ResponseDto
    {
        public List<MeasurementDetailDto> MeasurementDetail { get; set; }
        public StatusCode? Status { get; set; }
        /// <summary>
        /// Plain field; nothing here derives it from the size of MeasurementDetail.
        /// </summary>
        public int MeasurementDetailCount { get; set; }
    }
}
