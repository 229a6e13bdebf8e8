/*
 * Fills a LeakQ report's parameters from a unit system and works out a leak rate and a yearly cost
 * for each LeakQ acoustic measurement. UpdateLeakQDataToReport is the entry point: it copies the
 * unit system into _leakqUnitSystem, writes the formatted report parameters, and then runs each
 * matching measurement through the leak rate service and one of the two cost calculations. The
 * metadata calculation reads and overwrites _leakqUnitSystem, so it needs UpdateLeakQDataToReport
 * to have set that field first. Both cost calculations also write operating-condition values back
 * onto the measurement, where the report shows them.
 */
using ZenmeRex.DevExpressTemplates.Common;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.DevExpressReports.LeakQ;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.Utils;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraReports.UI;
using ZenmeRex.Logger;

namespace ZenmeRex.Services.DevExpressReports.LeakQ
{
	public class LeakqCalculationManger : ILeakqCalculationManger
	{
		/// <summary>
		/// Names looked up in report.Parameters by UpdateReportParam.
		/// </summary>
		private const string CURRENCYVALUEPARAM = "CurrencyValueParam";
		private const string GASUNITPARAM = "GasUnitParam";
		private const string SPECIFICPOWERUNITPARAM = "SpecificPowerUnitParam";
		private const string UNITSYSTEMVALUEPARAM = "UnitSystemValueParam";
		private const string GASTYPEVALUEPARAM = "GasTypeValueParam";
		private const string PRESSUREVALUEPARAM = "PressureValueParam";
		private const string PRESSUREUNITVALUEPARAM = "PressureUnitValueParam";
		private const string COSTOFGASVALUEPARAM = "CostOfGasValueParam";
		private const string COSTOFELECTRICITYVALUEPARAM = "CostOfElectricityValueParam";
		private const string SPECIFICPOWERVALUEPARAM = "SpecificPowerValueParam";
		private const string OPERATINGHOURSVALUEPARAM = "OperatingHoursValueParam";

		/// <summary>
		/// Copy made by UpdateLeakQDataToReport and shared by every item in that call; the metadata
		/// calculation assigns to it item by item, so a value missing from a later measurement
		/// keeps the one set by an earlier measurement.
		/// </summary>
		private UnitSystem _leakqUnitSystem;

		private void UpdateReportParam(XtraReport report, string paramName, string paramValue)
		{
			// Any exception while setting the parameter is logged and swallowed, so the remaining
			// parameters are still set.
			try
			{
				report.Parameters[paramName].Value = paramValue;
			}
			catch (System.Exception ex)
			{
				ZenmeRexLogger.Logger.LogException("Failed to upate the Report Parameter " + paramName, ex);
			}
		}

		/// <summary>
		/// Copies the unit system's default costs, specific power, hours and pressure onto the
		/// measurement and marks it as using defaults; the pressure unit name is stored in upper
		/// case.
		/// </summary>
		private void UpdateMeasurementWithDefaultOpConditions(UnitSystem unitSystem, IAcousticMeasurementData acousticMeasurementData)
		{
			acousticMeasurementData.CostsOfElectricity = unitSystem.CostOfElectricity.Value;
			acousticMeasurementData.CostsOfGas = unitSystem.GasCost.Value;
			acousticMeasurementData.RatioOfPowerToFlowRate = unitSystem.SpecificPower.Value;
			acousticMeasurementData.OperatingHoursPerYear = unitSystem.OperatingHoursPerYear;
			acousticMeasurementData.HasDefaultOperatingConditions = true;
			acousticMeasurementData.OperatingPressure = unitSystem.OperatingPressure.Value;
			acousticMeasurementData.OperatingPressureUnit = unitSystem.OperatingPressureUnit.UnitName.ToUpper();
		}

		private void UpdateMeasurementWithMetadataOpConditionsToShowOnReport(IAcousticMeasurementData acousticMeasurementData)
		{
			acousticMeasurementData.CostsOfElectricity = acousticMeasurementData.CostsOfElectricityOriginal;
			acousticMeasurementData.CostsOfGas = acousticMeasurementData.CostsOfGasOriginal;
			acousticMeasurementData.RatioOfPowerToFlowRate = acousticMeasurementData.RatioOfPowerToFlowRateOriginal;
			acousticMeasurementData.OperatingHoursPerYear = acousticMeasurementData.OperatingHoursPerYearOriginal;
			acousticMeasurementData.OperatingPressure = acousticMeasurementData.OperatingPressureOriginal;
		}

		/// <summary>
		/// Always returns two systems, metric first and imperial second, whatever the input type;
		/// for example, an Imperial input gives [new Metric, input]. The new system receives the
		/// input's gas type, pressure, costs, specific power and operating hours.
		/// </summary>
		public IList<UnitSystem> GetAllUnitSystems(UnitSystem unitSystem)
		{
			IList<UnitSystem> list = new List<UnitSystem>();
			UnitSystem otherUnitSystem;
			if (unitSystem.UnitSystemType == UnitSystemType.Imperial)
			{
				otherUnitSystem = new UnitSystem(UnitSystemType.Metric);
				list.Add(otherUnitSystem);
				list.Add(unitSystem);
			}
			else
			{
				otherUnitSystem = new UnitSystem(UnitSystemType.Imperial);
				list.Add(unitSystem);
				list.Add(otherUnitSystem);
			}
			otherUnitSystem.GasType = unitSystem.GasType;
			otherUnitSystem.OperatingPressure = unitSystem.OperatingPressure;
			otherUnitSystem.GasCost = unitSystem.GasCost;
			otherUnitSystem.CostOfElectricity = unitSystem.CostOfElectricity;
			otherUnitSystem.SpecificPower = unitSystem.SpecificPower;
			otherUnitSystem.OperatingHoursPerYear = unitSystem.OperatingHoursPerYear;
			return list;
		}

		/// <summary>
		/// Returns a yearly cost for the measurement's whole leak, not a cost per unit of flow.
		/// Each original metadata value that is present replaces the matching value in
		/// _leakqUnitSystem, and is taken to be in Euro, kW per 100 l/min or bar.
		/// </summary>
		public double CalculateCostsPerLiterPerMinuteUsingMetadataOpConditions(UnitSystem unitSystem, IAcousticMeasurementData acousticMeasurementData)
		{
			UpdateMeasurementWithMetadataOpConditionsToShowOnReport(acousticMeasurementData);
			if (acousticMeasurementData.LengthUnit == LengthUnit.Metric)
			{
				if (acousticMeasurementData.CostsOfGasOriginal.HasValue)
				{
					_leakqUnitSystem.GasCost = new UnitValue(acousticMeasurementData.CostsOfGasOriginal.Value, Currency.Euro);
				}
				if (acousticMeasurementData.CostsOfElectricityOriginal.HasValue)
				{
					_leakqUnitSystem.CostOfElectricity = new UnitValue(acousticMeasurementData.CostsOfElectricityOriginal.Value, Currency.Euro);
				}
				if (acousticMeasurementData.RatioOfPowerToFlowRateOriginal.HasValue)
				{
					_leakqUnitSystem.SpecificPower = new UnitValue(acousticMeasurementData.RatioOfPowerToFlowRateOriginal.Value, FlowEffort.KwPer100LiterMinute);
				}
				if (acousticMeasurementData.OperatingHoursPerYearOriginal.HasValue)
				{
					_leakqUnitSystem.OperatingHoursPerYear = acousticMeasurementData.OperatingHoursPerYearOriginal.Value;
				}
				if (acousticMeasurementData.OperatingPressureOriginal.HasValue)
				{
					_leakqUnitSystem.OperatingPressure = new UnitValue(acousticMeasurementData.OperatingPressureOriginal.Value, Pressure.Bar);
				}
				// Example: specific power 6, electricity 0.2, 1000 hours and a leak of 10 l/min
				// give 6/100*0.2*1000 = 12 per l/min, so 120 for electricity; gas cost 20 per 1000
				// l gives 10*60*1000 l * 0.02 = 12000, and the method returns 12120.
				double yearlyElectricityCostPerLiterMinute = _leakqUnitSystem.SpecificPower.Value / 100.0 * _leakqUnitSystem.CostOfElectricity.Value * _leakqUnitSystem.OperatingHoursPerYear;
				double estimatedLeakRate = acousticMeasurementData.EstimatedLeakRate;
				double litersPerHour = estimatedLeakRate * 60.0;
				double litersPerYear = litersPerHour * _leakqUnitSystem.OperatingHoursPerYear;
				double gasCostPerLiter = _leakqUnitSystem.GasCost.Value / 1000.0;
				double gasCostPerYear = litersPerYear * gasCostPerLiter;
				double electricityCostPerYear = yearlyElectricityCostPerLiterMinute * estimatedLeakRate;
				return gasCostPerYear + electricityCostPerYear;
			}
			// In the imperial branch, the values placed in _leakqUnitSystem are also read back
			// onto the measurement's displayed fields.
			if (acousticMeasurementData.CostsOfGasOriginal.HasValue)
			{
				_leakqUnitSystem.GasCost = new UnitValue(acousticMeasurementData.CostsOfGasOriginal.Value, Currency.Euro);
				UnitValue gasCost = _leakqUnitSystem.GasCost;
				// The new gas cost is divided by 1000 and multiplied by 28.3168466 through the
				// local reference; for example, 20 becomes about 0.5663.
				gasCost.Value = acousticMeasurementData.CostsOfGasOriginal.Value / 1000.0 * 1.0 * 28.3168466;
				acousticMeasurementData.CostsOfGas = _leakqUnitSystem.GasCost.Value;
			}
			if (acousticMeasurementData.CostsOfElectricityOriginal.HasValue)
			{
				_leakqUnitSystem.CostOfElectricity = new UnitValue(acousticMeasurementData.CostsOfElectricityOriginal.Value, Currency.Euro);
				_leakqUnitSystem.CostOfElectricity.ToUnit(Currency.Dollar);
				acousticMeasurementData.CostsOfElectricity = _leakqUnitSystem.CostOfElectricity.Value;
			}
			if (acousticMeasurementData.OperatingPressureOriginal.HasValue)
			{
				_leakqUnitSystem.OperatingPressure = new UnitValue(acousticMeasurementData.OperatingPressureOriginal.Value, Pressure.Bar);
				acousticMeasurementData.OperatingPressure = _leakqUnitSystem.OperatingPressure.Value;
			}
			if (acousticMeasurementData.RatioOfPowerToFlowRateOriginal.HasValue)
			{
				_leakqUnitSystem.SpecificPower = new UnitValue(acousticMeasurementData.RatioOfPowerToFlowRateOriginal.Value, FlowEffort.KwPer100LiterMinute);
				_leakqUnitSystem.SpecificPower.ToUnit(FlowEffort.KwPer100Cfm);
				acousticMeasurementData.RatioOfPowerToFlowRate = _leakqUnitSystem.SpecificPower.Value;
			}
			if (acousticMeasurementData.OperatingHoursPerYearOriginal.HasValue)
			{
				_leakqUnitSystem.OperatingHoursPerYear = acousticMeasurementData.OperatingHoursPerYearOriginal.Value;
			}
			// Same shape as the metric formula, except that the gas cost is used as it is, with no
			// division by 1000.
			double yearlyElectricityCostPerCfm = _leakqUnitSystem.SpecificPower.Value / 100.0 * _leakqUnitSystem.CostOfElectricity.Value * _leakqUnitSystem.OperatingHoursPerYear;
			double imperialLeakRate = acousticMeasurementData.EstimatedLeakRate;
			double cubicFeetPerHour = imperialLeakRate * 60.0;
			double cubicFeetPerYear = cubicFeetPerHour * _leakqUnitSystem.OperatingHoursPerYear;
			double gasCostPerCubicFoot = _leakqUnitSystem.GasCost.Value;
			double imperialGasCostPerYear = cubicFeetPerYear * gasCostPerCubicFoot;
			double imperialElectricityCostPerYear = yearlyElectricityCostPerCfm * imperialLeakRate;
			return imperialGasCostPerYear + imperialElectricityCostPerYear;
		}

		/// <summary>
		/// Returns a yearly cost per l/min of leak, which the caller multiplies by the leak rate in
		/// l/min. Electricity is kW per l/min × Euro price × hours. For gas, the Euro gas price is
		/// divided by the l/min equivalent of one flow unit and multiplied by 60 and the hours;
		/// with a flow unit of l/min that divisor is 1.
		/// </summary>
		public double CalculateCostsPerLiterPerMinuteUsingDefaultOpConditions(UnitSystem unitSystem, IAcousticMeasurementData acousticMeasurementData)
		{
			UpdateMeasurementWithDefaultOpConditions(unitSystem, acousticMeasurementData);
			double kilowattsPerLiterMinute = unitSystem.SpecificPower.ToUnit(FlowEffort.KwPerliterMinute);
			double electricityPrice = unitSystem.CostOfElectricity.ToUnit(Currency.Euro);
			double electricityCostPerYear = kilowattsPerLiterMinute * electricityPrice * unitSystem.OperatingHoursPerYear;
			double litersPerMinuteInFlowUnit = new UnitValue(1.0, unitSystem.FlowUnit).ToUnit(Flow.LiterMinute);
			double gasPrice = unitSystem.GasCost.ToUnit(Currency.Euro);
			double gasCostPerYear = gasPrice / litersPerMinuteInFlowUnit * 60.0 * unitSystem.OperatingHoursPerYear;
			return electricityCostPerYear + gasCostPerYear;
		}

		public void UpdateLeakQDataToReport(XtraReport report, UnitSystem unitSystem, ObservableTypedList<IMeasurementData> measData)
		{
			// Metadata calculations assign to this copy's properties rather than to unitSystem's.
			_leakqUnitSystem = unitSystem.Clone() as UnitSystem;
			UpdateReportParam(report, CURRENCYVALUEPARAM, unitSystem.CurrencyName);
			UpdateReportParam(report, GASUNITPARAM, unitSystem.GasUnitName);
			UpdateReportParam(report, SPECIFICPOWERUNITPARAM, unitSystem.FlowUnit.UnitName);
			UpdateReportParam(report, UNITSYSTEMVALUEPARAM, LanguageLookup.GetString(unitSystem.UnitSystemType.ToString()));
			UpdateReportParam(report, GASTYPEVALUEPARAM, LanguageLookup.GetString(unitSystem.GasType.ToString()));
			UpdateReportParam(report, PRESSUREVALUEPARAM, unitSystem.OperatingPressure.Value.ToString("0.##"));
			double costOfGas = unitSystem.GasCost.Value;
			// Metric gas cost is held per litre, so it is scaled to a per-1000 figure for display;
			// for example, 0.02 is shown as 20.
			if (unitSystem.UnitSystemType == UnitSystemType.Metric)
			{
				costOfGas *= 1000.0;
			}
			UpdateReportParam(report, COSTOFGASVALUEPARAM, costOfGas.ToString("0.##########"));
			UpdateReportParam(report, COSTOFELECTRICITYVALUEPARAM, unitSystem.CostOfElectricity.Value.ToString("0.##########"));
			UpdateReportParam(report, SPECIFICPOWERVALUEPARAM, unitSystem.SpecificPower.Value.ToString("0.##"));
			UpdateReportParam(report, OPERATINGHOURSVALUEPARAM, unitSystem.OperatingHoursPerYear.ToString("0.#####"));
			// Both capture-mode spellings are accepted; any item that is not acoustic data becomes
			// null and is skipped.
			IEnumerable<IAcousticMeasurementData> leakQMeasurements = from x in measData.Select((IMeasurementData x) => x as IAcousticMeasurementData)
															   where x != null && (x.CaptureMode.Equals("LeakQ") || x.CaptureMode.Equals("LeaQ"))
															   select x;
			// A new curve-fitted service is created for each report update.
			ILeakRateService leakRateService = new CurveFittedMeasurementsLeakRateService();
			foreach (IAcousticMeasurementData item in leakQMeasurements)
			{
				double soundPressurelevelAtSource = item.SoundPressurelevelAtSource;
				As2LeakType as2LeakType = EnumToStringConverter.ToEnum<As2LeakType>(item.LeakType);
				LeakqResult leakqResult = leakRateService.CalculateLeakRate(soundPressurelevelAtSource, as2LeakType);
				// A positive leak rate measured at the source replaces the curve-fitted rate. The
				// rate is in l/min and is converted to the system's flow unit only for
				// EstimatedLeakRate.
				if (item.LeakRateAtSource > 0.0)
				{
					leakqResult.LeakRate = item.LeakRateAtSource;
				}
				item.EstimatedLeakRate = new UnitValue(leakqResult.LeakRate, Flow.LiterMinute).ToUnit(unitSystem.FlowUnit);
				double calculatedCost;
				// In metadata mode, an item with its own conditions stores the metadata result
				// directly as its cost, with no currency conversion. Any other item gets the
				// per-l/min default cost × leak rate, converted from Euro to the system currency.
				if (unitSystem.OperatingConditions == OperatingConditions.MetaData)
				{
					// The flag is cleared here; the default calculation sets it back to true
					// through UpdateMeasurementWithDefaultOpConditions.
					if (item.HasDefaultOperatingConditions)
					{
						item.HasDefaultOperatingConditions = false;
					}
					calculatedCost = (item.HasOperatingConditions ? CalculateCostsPerLiterPerMinuteUsingMetadataOpConditions(_leakqUnitSystem, item) : CalculateCostsPerLiterPerMinuteUsingDefaultOpConditions(unitSystem, item));
					item.EstimatedCost = (item.HasOperatingConditions ? calculatedCost : new UnitValue(leakqResult.LeakRate * calculatedCost, Currency.Euro).ToUnit(unitSystem.CurrencyUnit));
				}
				else
				{
					calculatedCost = CalculateCostsPerLiterPerMinuteUsingDefaultOpConditions(unitSystem, item);
					item.EstimatedCost = new UnitValue(leakqResult.LeakRate * calculatedCost, Currency.Euro).ToUnit(unitSystem.CurrencyUnit);
				}
			}
		}
	}
}
