/*
 * Describes one measurement linked to a report and builds such records from the image models
 * chosen for that report.
 */
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    public class ReportMeasurement
    {
        public string ID { get; set; }
        public string reportId { get; set; }
        public string measGroupId { get; set; }
        public string objectStatusId { get; set; }
        public int sortOrder { get; set; }
        public long createdDate { get; set; }
        public int modifiedDate { get; set; }

        /// <summary>
        /// A null input gives null, not an empty list. For each item the method copies the item's
        /// Id and the given report id and draws a new GUID for measGroupId. For example, items a
        /// and b under report r1 give two r1 records with different group ids, while sortOrder and
        /// the dates stay 0. A null item throws NullReferenceException.
        /// </summary>
        public static IEnumerable<ReportMeasurement> GetMeasurement(IEnumerable<ImageInfoModel> measurementItems, string id)
        {
            if (measurementItems != null)
            {
                var measurements = new List<ReportMeasurement>();
                foreach (var item in measurementItems)
                {
                    var measure = new ReportMeasurement()
                    {
                        reportId = id,
                        ID = item.Id, 
                        measGroupId = System.Guid.NewGuid().ToString()
                    };
                    measurements.Add(measure);
                }
                return measurements;
            }
            return null;
        }
    }
}
