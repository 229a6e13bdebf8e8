/*
 * Holds the common fields of a report measurement with no type-specific data: identity, dates,
 * preview and text notes. Dispose drops the preview and note references without clearing the list,
 * so other holders keep its contents.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public class NonThermalMeasurementData : INonThermalMeasurementData
    {
        public string MeasurementId { get; set; }
        public string Title { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime CaptureDate { get; set; }
        [JsonIgnore]
        public DateTime PreviewDate => ModifiedDate;
        public byte[] Preview { get; set; }
        public IList<ITextNoteData> TextNotes { get; set; }
        public string TitleBookmark => Title;
        public void Dispose()
        {
            Preview = null;
            TextNotes = null;
        }

        public NonThermalMeasurementData()
        {
        }
    }
}
