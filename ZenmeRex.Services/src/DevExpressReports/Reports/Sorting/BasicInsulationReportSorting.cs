/*
 * Orders insulation measurements by capture date or by test tag, reading both through
 * IInsulationMeasurementData casts. GetSortingOptions returns the four names that DoSorting
 * handles.
 */
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZenmeRex.Services.DevExpressReports.Reports.Sorting
{
    public class BasicInsulationReportSorting : IReportSorting
    {
        public IList<IMeasurementData> DoSorting(string sortName, ObservableCollection<IMeasurementData> measurements)
        {
            // Null input, empty input or an unknown sort name returns the input collection itself;
            // otherwise a new list is returned.
            if (measurements == null || measurements.Count() == 0) { return measurements; }

            switch (sortName)
            {
                case "NEWEST_TO_OLDEST":
                    // Each item must implement IInsulationMeasurementData for the cast to reach
                    // CaptureDate.
                    return measurements.OrderByDescending(x => (x as IInsulationMeasurementData).CaptureDate).ToList();
                case "OLDEST_TO_NEWEST":
                    return measurements.OrderBy(x => (x as IInsulationMeasurementData).CaptureDate).ToList();
                case "NAME_A_TO_Z":
                    // The name options sort by TestTag, not Title, using the default
                    // culture-sensitive string comparer. Ties keep their input order.
                    return measurements.OrderBy(x => (x as IInsulationMeasurementData).TestTag).ToList();
                case "NAME_Z_TO_A":
                    return measurements.OrderByDescending(x => (x as IInsulationMeasurementData).TestTag).ToList();
            }

            return measurements;
        }

        public IList<string> GetSortingOptions()
        {
            var options = new List<string>();
            options.Add("NEWEST_TO_OLDEST");
            options.Add("OLDEST_TO_NEWEST");
            options.Add("NAME_A_TO_Z");
            options.Add("NAME_Z_TO_A");
            return options;
        }
    }
}
