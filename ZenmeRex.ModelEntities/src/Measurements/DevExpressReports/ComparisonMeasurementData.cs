/*
 * Pairs two lists of electromechanical measurement data under one comparison identifier, with
 * shared repair and action text and a preview image for reports. Dispose only drops the preview
 * reference; both lists and all text stay.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public class ComparisonMeasurementData: IComparisonMeasurementData
    {       
        public void Dispose()
        {
            Preview = null;
        }

        public ComparisonMeasurementData()
        {
        }

        public string ComparisonPairId { get; set; }
        public IList<IElectromechanicalMeasurementData> FirstComparisonMeasurement { get; set; }
        public IList<IElectromechanicalMeasurementData> SecondComparisonMeasurement { get; set; }
        public string RepairPriority { get; set; }
        public string RecommendedAction { get; set; }
        public string PotentialProblem { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime CaptureDate { get; set; }
        public byte[] Preview { get; set; }
        /// <summary>
        /// Derived from ModifiedDate rather than CaptureDate, and left out of JSON.
        /// </summary>
        [JsonIgnore]
        public DateTime PreviewDate => ModifiedDate;
        public string MeasurementId { get; set; }
        public string Title { get; set; }
    }
}
