/*
 * Reorders measurements so that those sharing an asset id, or an asset group id, sit together.
 * Each run is sorted by capture date, and the runs are ordered by their earliest capture.
 * DoGrouping maps a grouping name to a key selector, SortAndGroupByCaptureDate groups, sorts and
 * flattens the result back into one list, and GetGroupingOptions lists the names DoGrouping
 * accepts.
 */
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZenmeRex.Services.DevExpressReports.Reports
{
    public class BasicThermalReportGrouping : IReportGrouping
    {
        /// <summary>
        /// Example: items captured at times 5, 2 and 1 with keys X, Y and X become groups X [1, 5]
        /// and Y [2]. X starts earlier, so the output is 1, 5, 2. CaptureDate is read through a
        /// cast, so every item must implement IThermalMeasurementData.
        /// </summary>
        private IList<IMeasurementData> SortAndGroupByCaptureDate(ObservableCollection<IMeasurementData> measurements, Func<IMeasurementData, string> groupingOption)
        {
            var byCaptureDate = measurements.GroupBy(x => groupingOption(x));
            var groupedByCaptureDate = new Dictionary<string, List<IMeasurementData>>();

            foreach (var group in byCaptureDate)
            {
                var sorted = group.OrderBy(x => (x as IThermalMeasurementData).CaptureDate).ToList<IMeasurementData>();
                if (group.Key == null)
                    groupedByCaptureDate.Add(string.Empty, sorted);
                else
                    groupedByCaptureDate.Add(group.Key, sorted);
            }

            // Every group holds at least one item, so First() always succeeds and yields that
            // group's earliest capture. Group keys are distinct, so the Add calls above never meet
            // a duplicate.
            var sortedCaptureDate = groupedByCaptureDate.OrderBy(x => (x.Value.First() as IThermalMeasurementData).CaptureDate);
            var orderedByCaptureDate = sortedCaptureDate.SelectMany(x => x.Value).ToList();

            return orderedByCaptureDate;
        }


        private IList<IMeasurementData> GroupByAssetName(ObservableCollection<IMeasurementData> measurements)
        {
            return this.SortAndGroupByCaptureDate(measurements, AssetOption);
        }

        private IList<IMeasurementData> GroupByAssetGroupName(ObservableCollection<IMeasurementData> measurements)
        {
            return this.SortAndGroupByCaptureDate(measurements, AssetGroupOption);
        }

        private string AssetGroupOption(IMeasurementData measData)
        {
            // Items with no group id, and items that are not thermal, all share the empty key and
            // so form one group.
            string assetGroupId = (measData as IThermalMeasurementData)?.AssetPathContainer?.GroupId;
            if (string.IsNullOrEmpty(assetGroupId)) { assetGroupId = string.Empty; }
            return assetGroupId;
        }

        private string AssetOption(IMeasurementData measData)
        {
            string assetId = (measData as IThermalMeasurementData)?.AssetPathContainer?.AssetId;
            if (string.IsNullOrEmpty(assetId)) { assetId = string.Empty; }
            return assetId;
        }


        public IList<IMeasurementData> DoGrouping(string groupName, ObservableCollection<IMeasurementData> measurements)
        {
            // Null or empty input is returned as-is. An unrecognised name also returns the same
            // collection instance, unchanged.
            if (measurements == null || measurements.Count() == 0) { return measurements; }

            switch (groupName)
            {
                case "ASSET":
                    return GroupByAssetName(measurements);
                case "ASSET_GROUP":
                    return GroupByAssetGroupName(measurements);

            }

            return measurements;
        }

        public IList<string> GetGroupingOptions()
        {
            var options = new List<string>();
            options.Add("ASSET");
            options.Add("ASSET_GROUP");
            return options;
        }
    }
}
