/*
 * Response wrapping a single measurement header under measurementHeader.
 */
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.WebApiClients
{
    public class MeasurementHeaderResponceDto : ResponseDto
    {
        public MeasurementHeaderDto measurementHeader { get; set; }
    }
}
