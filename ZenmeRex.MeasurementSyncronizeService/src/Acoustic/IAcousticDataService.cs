/*
 * Declares the contract for acoustic measurement sync: checks whether a user has local
 * measurements to upload, fetches new or modified measurement groups from the service, and pages
 * local groups by status, limited to the supported measurement types.
 */
#region Using Directives

using System.Collections.Generic;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;

#endregion

namespace ZenmeRex.MeasurementSyncronizeService.Acoustic
{
    /// <summary>
    /// Extends IBaseDataService, so implementers must also supply GetAllUserDetails.
    /// </summary>
    public interface IAcousticDataService : IBaseDataService
    {
        bool IsNewMeasurementsAvailableToUpload(string userId);
        bool IsModifiedMeasurementsAvailableToUpload(string userId);
        MeasurementGroupResponseDto GetNewMeasurementsFromService(int offset, int count);
        /// <summary>
        /// Unlike the new-measurements fetch, the modified fetch takes only a count and no offset.
        /// </summary>
        MeasurementGroupResponseDto GetModifiedMeasurementsFromService(int count);
        IList<IAcousticMeasurementGroup> GetNewMeasurementsByUserIdAndStatus(LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes);
        IList<IAcousticMeasurementGroup> GetModifiedMeasurementsByUserIdAndStatus(LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes);
    }
}
