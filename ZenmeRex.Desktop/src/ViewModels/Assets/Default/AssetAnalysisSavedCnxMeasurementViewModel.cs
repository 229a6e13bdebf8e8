/*
 * Formats one saved measurement record for display in the analysis right panel. The constructor
 * gets the measurement service from the factory in the service locator and calls InitializeData
 * once. That call fills three cached strings: the measured resistance text, the
 * temperature-compensated resistance text, and the measured voltage text. Every other property
 * reads straight through to the data object, so those values are never reformatted.
 */
using ZenmeRex.ModelEntities.Assets;
using System;
using System.Linq;
using Catel.IoC;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Utils;
using ZenmeRex.Services.CnxMeasurementService.Interface;
using ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetAnalysisSavedCnxMeasurementViewModel : BaseAssetAnalysisRightPanelCnxDataViewModel, IAssetAnalysisSavedCnxMeasurementViewModel
    {
        private readonly IAssetAnalysisSavedCnxMeasurementData _assetAnalysisSavedCnxMeasurementData;

        string _measuredResistance;
        string _temperatureCompensatedResistanceValue;
        string _measuredVoltageValue;

        public AssetAnalysisSavedCnxMeasurementViewModel(IAssetAnalysisSavedCnxMeasurementData assetAnalysisSavedCnxMeasurementData) : base(assetAnalysisSavedCnxMeasurementData)
        {
            _assetAnalysisSavedCnxMeasurementData = assetAnalysisSavedCnxMeasurementData;
            var cnxMeasurementService = CatelServiceLocator.ResolveType<IFcServicesFactory>()
                                                                 .GetFcService<ICnxMeasurementService>();
            InitializeData(cnxMeasurementService);
        }

        public string Id => _assetAnalysisSavedCnxMeasurementData.Id;

        public string TagName => _assetAnalysisSavedCnxMeasurementData.ReadingTag;

        public string TestDuration => _assetAnalysisSavedCnxMeasurementData.TestDuration;

        public string MeasuredVoltageValue => _measuredVoltageValue;

        public string MeasuredVoltageUnit => _assetAnalysisSavedCnxMeasurementData.MeasuredVoltageUnit;

        public string MeasuredResistance => _measuredResistance;

        public string MeasuredCurrentValue => _assetAnalysisSavedCnxMeasurementData.MeasuredCurrentValue;

        public string MeasuredCurrentUnit => _assetAnalysisSavedCnxMeasurementData.MeasuredCurrentUnit;

        public string TemperatureCompensatedResistanceValue => _temperatureCompensatedResistanceValue;

        /// <summary>
        /// The stored capture date is converted to local time on each read.
        /// </summary>
        public DateTime CapturedDateAsDate => _assetAnalysisSavedCnxMeasurementData.CapturedDate.ToLocalTime();

        public double MeasuredResistanceValue => _assetAnalysisSavedCnxMeasurementData.MeasuredResistanceValue;

        private void InitializeData(ICnxMeasurementService cnxMeasurementService)
        {
            //prepare measured resistance
            EeVeeStateCode stateCode = (EeVeeStateCode)_assetAnalysisSavedCnxMeasurementData.StateCode;
            // The converter gets the raw resistance value and the state code. Its result is
            // followed by one space, then the magnitude and unit with no space between them. For
            // example, "4.2" with magnitude "k" and unit "Ω" gives "4.2 kΩ".
            _measuredResistance = $"{CnxUtils.Instance.StateCodeToDisplayValueConverter(_assetAnalysisSavedCnxMeasurementData.MeasuredResistanceValue, stateCode)} " +
                                  $"{_assetAnalysisSavedCnxMeasurementData.MeasuredResistanceMagnitude}" +
                                  $"{_assetAnalysisSavedCnxMeasurementData.MeasuredResistanceUnit}";

            //prepared temperature compensated resistance
            if (stateCode == EeVeeStateCode.NotAssigned || stateCode == EeVeeStateCode.INITIALIZING)
            {
                // No compensation is computed for these two states, so the compensated text is a
                // copy of the measured text.
                _temperatureCompensatedResistanceValue = _measuredResistance;
            }
            else
            {
                // The stored temperature-compensation value is first turned into a compensation,
                // and that compensation is then applied to the raw measured resistance value.
                var ct = cnxMeasurementService.PrepareTemperatureCompensation(
                    _assetAnalysisSavedCnxMeasurementData.TemperatureCompensation, true);
                var tempcr = cnxMeasurementService.PrepareCompensatedResistance(_assetAnalysisSavedCnxMeasurementData.MeasuredResistanceValue,
                    ct, 2, true);
                // A result near zero is treated as exactly zero and shown as "0.0 Ω", with no
                // stored magnitude or unit.
                if (CommonUtils.NearlyEqual(tempcr, 0.0))
                {
                    _temperatureCompensatedResistanceValue = $"0.0 {'\u03a9'}";
                }
                else
                {
                    // A non-zero result uses the same layout as the measured text: the number, a
                    // space, then magnitude and unit.
                    _temperatureCompensatedResistanceValue = $"{tempcr} {_assetAnalysisSavedCnxMeasurementData.MeasuredResistanceMagnitude}" +
                                                             $"{_assetAnalysisSavedCnxMeasurementData.MeasuredResistanceUnit}";
                }
            }

            //Strip decimal places if 2 zero's are there after the decimal point. eg 4.00 -> 4
            var value = _assetAnalysisSavedCnxMeasurementData.MeasuredVoltageValue.Split('.');

            // Only a fraction of exactly "00" is dropped. "4.00" becomes "4", while "4.50",
            // "4.000" and "4" (no dot) are kept unchanged.
            if (value.Count() > 1 && value[1].Equals("00"))
            {
                _measuredVoltageValue = value[0];
                return;
            }

            _measuredVoltageValue = _assetAnalysisSavedCnxMeasurementData.MeasuredVoltageValue;
        }
    }
}
