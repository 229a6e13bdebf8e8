/*
 * Database access for Cnx series readings, keyed mostly by measurement header id. It checks
 * whether readings exist for a detail, stores live-data details, and reads total and downloaded
 * reading counts. It also updates the stored total, maps a header to its detail id and lists the
 * header ids for a user.
 */
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.Cnx.Interface
{
    public interface ICnxSeriesReadingDBController
    {
        bool IsSeriesReadingAvailable(string measurementDetailId);

        bool CreateCnxLiveDataMeasurementDetail(ISeriesReadingComplexData data, string cnxMeasurementDetailId);

        int GetTotalCnxSeriesReadingCount(string measurementHeaderId);

        int GetCnxReadingDownloadedCount(string measurementHeaderId);

        string GetCnxMeasurementDetailId(string measurementHeaderId);

        bool UpdateTotalMeasurementDetailCount(string measurementHeaderId, int totalMeasurementDetailCount);

        List<string> GetHeaderIdListFromUserId(string userId);
    }
}
