/*
 * Orders acoustic measurements by capture date or by title. It matches the thermal sorting except
 * that dates are read through IAcousticMeasurementData. GetSortingOptions returns exactly the four
 * names that DoSorting handles.
 */
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZenmeRex.Services.DevExpressReports.Reports.Sorting
{
    public class BasicAcousticReportSorting : IReportSorting
    {
        public IList<IMeasurementData> DoSorting(string sortName, ObservableCollection<IMeasurementData> measurements)
        {
            // Null input, empty input or an unknown sort name returns the input collection itself;
            // otherwise a new list is returned.
            if (measurements == null || measurements.Count() == 0) { return measurements; }

            switch (sortName)
            {
                case "NEWEST_TO_OLDEST":
                    // Each item must implement IAcousticMeasurementData, since the cast feeds
                    // CaptureDate directly. Equal dates keep their input order.
                    return measurements.OrderByDescending(x => (x as IAcousticMeasurementData).CaptureDate).ToList();
                case "OLDEST_TO_NEWEST":
                    return measurements.OrderBy(x => (x as IAcousticMeasurementData).CaptureDate).ToList();
                case "NAME_A_TO_Z":
                    // Titles use the default culture-sensitive string comparer, and null titles
                    // sort first in ascending order.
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
