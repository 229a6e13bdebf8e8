/*
 * Reorders acoustic measurements for report grouping. DoGrouping maps "ASSET" to the asset id and
 * "ASSET_GROUP" to the group id, with a null or empty id becoming the empty string.
 * SortAndGroupByCaptureDate groups by that key, sorts each group by capture date, orders the
 * groups by their earliest capture and flattens them back into one list. Unknown names, and null
 * or empty input, are returned unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;

namespace ZenmeRex.Services.DevExpressReports.Reports
{
    public class BasicAcousticReportGrouping : IReportGrouping
    {

        /// <summary>
        /// Example: entries A (captured third), B (first), A (second) give groups A[second, third]
        /// and B[first]. B starts earliest, so the result is B first, A second, A third. All
        /// entries without a key fall into the single empty-string group.
        /// </summary>
        private IList<IMeasurementData> SortAndGroupByCaptureDate(ObservableCollection<IMeasurementData> measurements, System.Func<IMeasurementData, string> groupingOption)
        {
            IEnumerable<IGrouping<string, IMeasurementData>> groupedMeasurements =
                    measurements.GroupBy(x =>
                    {
                        return groupingOption(x);
                    });
            IDictionary<string, List<IMeasurementData>> sortedGroupedMeasurements = new Dictionary<string, List<IMeasurementData>>();
            foreach (var item in groupedMeasurements)
            {
                var groupedItems = item.OrderBy(x => (x as IAcousticMeasurementData).CaptureDate).ToList();
                if (item.Key == null)
                {
                    // GroupBy yields each key once, so Add cannot meet a duplicate here.
                    sortedGroupedMeasurements.Add(string.Empty, groupedItems);
                }
                else
                {
                    sortedGroupedMeasurements.Add(item.Key, groupedItems);
                }
            }
            // After the in-group sort, First() is the earliest capture, so groups are ordered by
            // when they started.
            var sortedGroupedData = sortedGroupedMeasurements.OrderBy(x => (x.Value.First() as IAcousticMeasurementData).CaptureDate);
            return sortedGroupedData.SelectMany(x => x.Value).ToList();
        }
        private IList<IMeasurementData> GroupByAssetName(ObservableCollection<IMeasurementData> measurements)
        {
            return SortAndGroupByCaptureDate(measurements, AssetOption);
        }
        private IList<IMeasurementData> GroupByAssetGroupName(ObservableCollection<IMeasurementData> measurements)
        {
            return SortAndGroupByCaptureDate(measurements, AssetGroupOption); 
        }
        private string AssetGroupOption(IMeasurementData measData)
        {
            string groupId = (measData as IAcousticMeasurementData)?.AssetPathContainer?.GroupId;
            if (string.IsNullOrEmpty(groupId))
            {
                groupId = string.Empty;
            }
            return groupId;
        }
        private string AssetOption(IMeasurementData measData)
        {
            string assetId = (measData as IAcousticMeasurementData)?.AssetPathContainer?.AssetId;
            if (string.IsNullOrEmpty(assetId))
            {
                assetId = string.Empty;
            }
            return assetId;
        }

        /// <summary>
        /// Returns the same instance when nothing is regrouped; otherwise it returns a new list,
        /// and the passed collection is not changed.
        /// </summary>
        public IList<IMeasurementData> DoGrouping(string groupName, ObservableCollection<IMeasurementData> measurements)
        {
            if (measurements == null || measurements.Count == 0)
            {
                return measurements;
            }
            switch (groupName)
            {
                case "ASSET":
                    return GroupByAssetName(measurements);
                case "ASSET_GROUP":
                    return GroupByAssetGroupName(measurements);
                default:
                    return measurements;
            }
        }

        /// <summary>
        /// These strings are the ones DoGrouping's switch accepts.
        /// </summary>
        public IList<string> GetGroupingOptions()
        {
            return new List<string>() { "ASSET", "ASSET_GROUP" };
        }
    }
}
