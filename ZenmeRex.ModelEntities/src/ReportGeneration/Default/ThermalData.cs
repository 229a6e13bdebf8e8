/*
 * Bundles the parts of a thermal report entry: basic and image key/value lists, a reference image
 * and marker readings. All are plain settable properties that start null.
 */
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    public class ThermalData
    {
        public IEnumerable<KeyValueModel> BasicInfoModels { get; set; }
        public IEnumerable<KeyValueModel> ImageInfoModles { get; set; }
        public ReportRefererenceImageModel ReferenceImgData { get; set; }
        public IEnumerable<MarkerInfoDisplayModel> MarkerInfoList { get; set; }
    }
}
