/*
 * Measurement type entries and the response listing them; each type names a category by
 * measCategoryId and a base type by baseMeasTypeId.
 */
using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    public class MeasurementTypeDto
    {
        public string measTypeId { get; set; }
        public string adminDesc { get; set; }
        /// <summary>
        /// baseMultiplier and baseMeasTypeKey are non-nullable, so missing values read as 0.
        /// </summary>
        public int baseMultiplier { get; set; }
        public string symbol { get; set; }
        public string measCategoryId { get; set; }
        public string baseMeasTypeId { get; set; }
        public short baseMeasTypeKey { get; set; }

    }

    public class MeasurementTypeResponseDto : ResponseDto
    {
        public List<MeasurementTypeDto> measurementType { get; set; }
    }

}
