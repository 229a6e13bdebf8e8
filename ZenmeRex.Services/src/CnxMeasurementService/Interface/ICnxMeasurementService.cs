using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.BaseService.Interface;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.Services.CnxMeasurementService.Interface
{
    /// <summary>
    /// Service interface for CnX groups
    /// </summary>
    public interface ICnxMeasurementService : IBaseMeasurementService
    {
        /// <summary>
        /// Saving measurement event (percentage 1-100)
        /// </summary>
        event EventHandler<string> SaveProgress;

        /// <summary>
        /// Saving complete event
        /// </summary>
        event EventHandler SaveComplete;

        /// <summary>
        /// set unchanged temparature unit
        /// </summary>
        ZenmeRex.ModelEntities.TemparatureUnit UnchangedTemparatureUnit { get; set; }

        /// <summary>
        /// Process CnX data
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="cancellationTokenSource"></param>
        /// <returns></returns>
        bool ProcessEeVeeData(IList<string> dataList, CancellationTokenSource cancellationTokenSource);

        /// <summary>
        /// Process CnX series data
        /// </summary>
        /// <param name="liveData"></param>
        /// <param name="cancellationTokenSource"></param>
        /// <returns></returns>
        IEeVeeSeriesReadingParserData PrepareSeriesEeVeeData(string liveData, CancellationTokenSource cancellationTokenSource);

        /// <summary>
        /// Create live data mode EeVee Measurements from object saved in database
        /// </summary>
        /// <param name="measurements"></param>
        /// <returns></returns>
        Task CreateLiveDataEeVeeMeasurementsFromInDataBase(IList<IEeVeeSeriesReadingParserData> measurements, string modelName, bool isRampMode);

        /// <summary>
        /// Get cnx info measurement data
        /// </summary>
        /// <param name="cnxMeasurementDetailId"></param>
        /// <returns>cnx info measurement data</returns>
        ICnxInfoMeasurementData GetCnxInfoMeasurementData(string cnxMeasurementDetailId);

        /// <summary>
        /// Retrieve the cnx measurement by detail ids
        /// </summary>
        /// <param name="detailIds"></param>
        /// <returns></returns>
        IEeVeeMeasurementRequiredOnly RetrieveCnxMeasurementByDetailIds(string detailIds);

        /// <summary>
        /// Method to get the Series Reading from series measurement detail id
        /// </summary>
        /// <param name="cnxMeasurementDetailId"></param>
        /// <returns></returns>
        IEnumerable<ISeriesReadingComplexData> GetSeriesReadingFromCnxMeasurementDetailId(string cnxMeasurementDetailId);

        /// <summary>
        /// Method to get the downloaded series readings count
        /// </summary>
        /// <param name="cnxMeasurementDetailId"></param>
        /// <returns></returns>
        int GetDownloadedSeriesReadingCount(string cnxMeasurementDetailId);

        /// <summary>
        /// Method to update the TemperatureCompensation for the selected CnX measurement
        /// </summary>
        /// <param name="temperatureCompensation"></param>
        /// <param name="id"></param>
        /// <param name="modifiedDate"></param>
        /// <param name="localDataStatus"></param>
        /// <returns></returns>
        bool UpdateTemperatureCompensation(double temperatureCompensation, string id, DateTime modifiedDate, LocalDataStatus localDataStatus);

        /// <summary>
        /// Method to update the humidity info for the selected CnX measurement
        /// </summary>
        /// <param name="humidity"></param>
        /// <param name="id"></param>
        /// <param name="modifiedDate"></param>
        /// <param name="localDataStatus"></param>
        /// <returns></returns>
        bool UpdateHumidityInfo(double humidity, string id, DateTime modifiedDate, LocalDataStatus localDataStatus);

        /// <summary>
        /// Method to prepare the compensated resistance value
        /// </summary>
        /// <param name="measuredResistanceValue"></param>
        /// <param name="temperatureCompensation"></param>
        /// <param name="round"></param>
        /// <param name="isWithPreviousUnit"></param>
        /// <returns></returns>
        double PrepareCompensatedResistance(double measuredResistanceValue, double temperatureCompensation, int round, bool isWithPreviousUnit);

        /// <summary>
        /// Method to get coverted temperature compensation
        /// </summary>
        /// <param name="inputTemperature"></param>
        /// <param name="isWithPreviousUnit"></param>
        /// <returns></returns>
        double PrepareTemperatureCompensation(double inputTemperature, bool isWithPreviousUnit);
    }
}
