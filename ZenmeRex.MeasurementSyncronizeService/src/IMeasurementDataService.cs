/*
 * Declares the general measurement data contract on top of IBaseDataService, plus an enum of
 * operation kinds. Implementers fetch new measurements by offset and count or modified ones by
 * count alone, report per user whether local data awaits upload, and page local measurements by
 * status, limited to supported types.
 */
#region Using Directives

using System.Collections.Generic;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;

using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;

#endregion
namespace ZenmeRex.MeasurementSyncronizeService
{
    /// <summary>
    /// No explicit values are given, so the members number from zero in declaration order, with
    /// None as the default.
    /// </summary>
    public enum OperationTypeEnum
    {
        None,
        Insert,
        Update,
        Delete
    }

    public interface IMeasurementDataService : IBaseDataService
    {
        MeasurementGroupResponseDto GetModifiedMeasurementFromService(int count);
        MeasurementGroupResponseDto GetNewMeasurementsFromWebService(int offset, int count);
        bool IsNewMeasurementsAvailableToUpload(string userId);
        bool IsModifiedMeasurementsAvailableToUpload(string userId);
        IList<IMeasurement> RetrieveModifiedMeasurementsByUserIdAndStatus(LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes);
        IList<IMeasurement> RetrieveNewMeasurementsByUserIdAndStatus(LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes);
    }
}
