/*
 * Measurement magnitude entries, each with an id, an optional short key, a description, a symbol
 * and an optional multiplier, plus the response listing them.
 */
using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    public class MeasurementMagnitudeDto
    {
        public string measMagnitudeId { get; set; }
        public short? measMagnitudeKey { get; set; }
        public string adminDesc { get; set; }
        public string symbol { get; set; }
        /// <summary>
        /// Nullable, so check HasValue before scaling by it.
        /// </summary>
        public int? multiplier { get; set; }
    }
    public class MeasurementMagnitudesResponseDto : ResponseDto
    {
        public List<MeasurementMagnitudeDto> measurementMagnitude { get; set; }
    }
}
