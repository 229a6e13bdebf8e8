/*
 * Response for one measurement detail, with a nullable Status besides the non-nullable status
 * inherited from ResponseDto.
 */
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.WebApiClients
{
    public class MeasurementDetailResponseDto : ResponseDto
    {
        public MeasurementDetailDto measurementDetail { get; set; }
        public StatusCode? Status { get; set; }
    }
}
