/*
 * Measurement category entries, each an id with a description, and the response that returns them
 * as a list under measurementCategory.
 */
using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    public class MeasurementCategoryDto
    {
        public string measCategoryId { get; set; }
        public string adminDesc { get; set; }
    }
    public class MeasurementCategoriesResponseDto : ResponseDto
    {
        public List<MeasurementCategoryDto> measurementCategory { get; set; }
    }
}
