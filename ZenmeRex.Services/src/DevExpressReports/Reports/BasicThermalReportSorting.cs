/*
 * Orders thermal measurements by capture date or by title according to a sort name.
 * GetSortingOptions lists the four names that DoSorting recognises.
 */
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZenmeRex.Services.DevExpressReports.Reports
{
    public class BasicThermalReportSorting : IReportSorting
    {
        public IList<IMeasurementData> DoSorting(string sortName, ObservableCollection<IMeasurementData> measurements)
        {
            // Null input, empty input or an unknown sort name returns the input collection itself;
            // a recognised name returns a new list.
            if (measurements == null || measurements.Count() == 0) { return measurements; }

            switch (sortName)
            {
                case "NEWEST_TO_OLDEST":
                    // CaptureDate is read through a cast, so each item must implement
                    // IThermalMeasurementData. OrderBy is stable, so equal dates keep their input
                    // order.
                    return measurements.OrderByDescending(x => (x as IThermalMeasurementData).CaptureDate).ToList();
                case "OLDEST_TO_NEWEST":
                    return measurements.OrderBy(x => (x as IThermalMeasurementData).CaptureDate).ToList();
                case "NAME_A_TO_Z":
                    // Titles use the default culture-sensitive string comparer. Null titles come
                    // first in ascending order and last in descending order.
                    return measurements.OrderBy(x => x.Title).ToList();
                case "NAME_Z_TO_A":
                    return measurements.OrderByDescending(x => x.Title).ToList();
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
