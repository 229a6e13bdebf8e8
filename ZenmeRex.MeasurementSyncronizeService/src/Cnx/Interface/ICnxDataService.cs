/*
 * Declares the data contract for Cnx measurement sync, built on IBaseDataService. It covers paged
 * fetches of new or modified measurement groups from the web service, series reading lists per
 * measurement header, and per-user checks for pending uploads. It also covers paged local reads of
 * nested group, header and detail entities, selected by account, sort order and status.
 */
#region Using Directives

using System.Collections.Generic;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;

using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;

using ZenmeRex.ModelEntities.CnxModelEntities.Interface;

#endregion

namespace ZenmeRex.MeasurementSyncronizeService.Cnx.Interface
{
    public interface ICnxDataService : IBaseDataService
    {
        MeasurementGroupResponseDto GetNewMeasurementsFromWebService(int offset, int count);
        /// <summary>
        /// The modified fetch pairs a modified-since value with offset and count, while the new
        /// fetch takes only offset and count.
        /// </summary>
        MeasurementGroupResponseDto RetrieveModifiedCnxMeasurementsFromService(long isModifiedSinceTime, int offset, int count);

        bool IsNewMeasurementsAvailableToUpload(string userId);
        bool IsModifiedMeasurementsAvailableToUpload(string userId);
        MeasurementDetailListResponseDto GetSeriesReadingListFromWebService(string measurementHeaderId, int offset, int count, bool activeOnly);

        IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveModifiedCnxMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize);
        IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveNewCnxMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize);
    }
}
