/*
 * Groups the display entries for one marker, each held as a name/value pair: name, maximum,
 * minimum, average, emissivity, background, deviation and delta. Dispose only drops these
 * references.
 */
using System;

namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    public class MarkerInfoDisplayModel : IDisposable
    {
        public KeyValueModel Name { get; set; }
        public KeyValueModel Max { get; set; }
        public KeyValueModel Min { get; set; }
        public KeyValueModel Average { get; set; }
        public KeyValueModel Emissivity { get; set; }
        public KeyValueModel Background { get; set; }
        public KeyValueModel StadDeviation { get; set; }
        public KeyValueModel DeltaT { get; set; }

        /// <summary>
        /// To Dispose the items.
        /// </summary>
        public void Dispose()
        {
            // A second call changes nothing, and afterwards every entry reads as null.
            this.Name = null;
            this.Max = null;
            this.Min = null;
            this.Average = null;
            this.Emissivity = null;
            this.Background = null;
            this.StadDeviation = null;
            this.DeltaT = null;
        }
    }
}
