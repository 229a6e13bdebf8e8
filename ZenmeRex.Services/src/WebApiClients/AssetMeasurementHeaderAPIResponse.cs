/*
 * Response carrying a list of asset measurement headers and an optional status on top of
 * ResponseDto.
 */
using ZenmeRex.ModelEntities;
using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    public class AssetMeasurementHeaderAPIResponse : ResponseDto
    {
        public List<AssetMeasurementHeaderDTO> assetMeasurement { get; set; }
        public StatusCode? Status { get; set; }
    }
}
