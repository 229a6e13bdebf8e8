/*
 * Holds the unit choices and the cost and operating inputs for one calculation, set up as metric
 * or imperial at construction. The constructor picks flow, currency, pressure and specific-power
 * units for the system type. It then passes fixed defaults through the value setters, which
 * convert them into those units. Each value setter stores the number in a UnitValue this instance
 * creates, never in the caller's object. UnitValue pairs a number with a Unit and converts through
 * the Unit factors.
 */
using System;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    /// <summary>
    /// All units are references to objects
    /// No unit may be set to null
    /// </summary>
    public class UnitSystem : ICloneable
    {
        private Unit _flowUnit;
        private Unit _currencyUnit;
        private Unit _pressureUnit;
        private Unit _operatingPressureUnit;
        private Unit _specificPowerUnit;
        private UnitSystemType _unitSystemType;
        private GasType _gasType;
        private UnitValue _gasCost;
        private UnitValue _costOfElectricity;
        private UnitValue _specificPower;
        private UnitValue _operatingPressure;
        private double _operatingHoursPerYear;
        private PDQModeOperatingFrequency _pdqModeOperatingFrequency;
        private OperatingConditions _operatingConditions;
        private readonly GasType _defaultgasType;
        private readonly UnitValue _defaultGasCost = new UnitValue(0, Currency.Dollar);
        /// <summary>
        /// Both currency factors are 1, so in the metric system the 0.12 default becomes 0.12 EUR
        /// with no exchange rate applied.
        /// </summary>
        private readonly UnitValue _defaultCostOfElectricity = new UnitValue(0.12, Currency.Dollar);
        /// <summary>
        /// In the metric system this becomes about 1.059 kW/100 l/min.
        /// </summary>
        private readonly UnitValue _defaultSpecificPower = new UnitValue(30, FlowEffort.KwPer100Cfm);
        /// <summary>
        /// 8760 is 365 days times 24 hours.
        /// </summary>
        private readonly double _defaultOperatingHoursPerYear = 8760;
        /// <summary>
        /// In the imperial system this becomes 5 × 100000 / 6894.744825494 ≈ 72.52 psi.
        /// </summary>
        private readonly UnitValue _defaultOperatingPressure = new UnitValue(5, Pressure.Bar);
        private readonly PDQModeOperatingFrequency _defaultPDQFrequency ;
        private string _currencyName;
        private string _gasUnitName;

        /// <summary>
        /// These gas unit strings are labels only; no conversion factor is attached to gas units.
        /// </summary>
        private const string GASUNITINMETRIC = "1000 Liter / 1m3";
        private const string GASUNITINIMPERIAL = "SCF";

        public UnitSystem(UnitSystemType unitSystemType)
        {
            _unitSystemType = unitSystemType;
            InitializeUnits();

        }

        /// <summary>
        /// Any type other than Metric takes the imperial branch. The units must be set before the
        /// defaults, because each value setter converts into the current unit and would dereference
        /// a null target otherwise.
        /// </summary>
        private void InitializeUnits()
        {
            if (_unitSystemType == UnitSystemType.Metric)
            {
                _flowUnit = Flow.LiterMinute;
                _currencyUnit = Currency.Euro;
                _operatingPressureUnit = Pressure.Bar;
                _specificPowerUnit = FlowEffort.KwPer100LiterMinute;
                _currencyName = Currency.Euro.UnitName;
                _gasUnitName = GASUNITINMETRIC;
            }
            else
            {
                _flowUnit = Flow.CubicFeetMinute;
                _currencyUnit = Currency.Dollar;
                _operatingPressureUnit = Pressure.Psi;
                _specificPowerUnit = FlowEffort.KwPer100Cfm;
                _currencyName = Currency.Dollar.UnitName;
                _gasUnitName = GASUNITINIMPERIAL;
            }
            // The defaults go through the setters rather than into the fields directly. This
            // converts each default into the chosen units and keeps the readonly default objects
            // out of the stored fields, so changing a stored value never alters a default.
            GasCost = _defaultGasCost;
            CostOfElectricity = _defaultCostOfElectricity;
            SpecificPower = _defaultSpecificPower;
            GasType = _defaultgasType;
            OperatingHoursPerYear = _defaultOperatingHoursPerYear;
            PDQModeOperatingFrequency = _defaultPDQFrequency;
            OperatingPressure = _defaultOperatingPressure;
        }

        /// <summary>
        /// Writes fromUnitValue into toUnitValue, converted to targetUnit. On first use toUnitValue
        /// is null, so a new UnitValue is created. After that the same instance is updated in
        /// place, so a reference read earlier from a getter sees the new number. fromUnitValue and
        /// toUnitValue may be the same object, as in the OperatingPressureUnit setter.
        /// </summary>
        private void ConvertUnitValues(UnitValue fromUnitValue, ref UnitValue toUnitValue, Unit targetUnit)
        {
            if (toUnitValue == null)
            {
                toUnitValue = new UnitValue(fromUnitValue.Value, targetUnit);
            }

            // Units are compared by UnitName, so two Unit objects with the same name count as
            // equal and the number is copied unchanged. A null value, a null Unit on it or a null
            // targetUnit throws at this step or earlier.
            if (!fromUnitValue.Unit.UnitName.Equals(targetUnit.UnitName))
            {
                var newValue = fromUnitValue.ToUnit(targetUnit);
                toUnitValue.Value = newValue;
            }
            else
            {
                toUnitValue.Value = fromUnitValue.Value;
            }
            toUnitValue.Unit = targetUnit;
        }

        /// <summary>
        /// Changing this does not re-run InitializeUnits, so the units and values stay as they are.
        /// </summary>
        public UnitSystemType UnitSystemType
        {
            get { return _unitSystemType; }
            set { _unitSystemType = value; }
        }

        public Unit FlowUnit
        {
            get { return _flowUnit; }
            set { _flowUnit = value; }
        }

        /// <summary>
        /// Changing this converts neither GasCost nor CostOfElectricity, and it leaves CurrencyName
        /// as it was. Those values keep their old number and unit until they are assigned again.
        /// </summary>
        public Unit CurrencyUnit
        {
            get { return _currencyUnit; }
            set { _currencyUnit = value; }
        }

        public Unit OperatingPressureUnit
        {
            get { return _operatingPressureUnit; }
            // Converts the stored pressure into the new unit in place: 5 bar becomes about 72.52
            // when Psi is assigned. The null check skips the conversion until a pressure has been
            // set.
            set
            {
                _operatingPressureUnit = value;
                if (_operatingPressure != null)
                    ConvertUnitValues(_operatingPressure, ref _operatingPressure, _operatingPressureUnit);
            }
        }

        public Unit SpecificPowerUnit
        {
            get { return _specificPowerUnit; }
            // Changing this does not convert SpecificPower.
            set { _specificPowerUnit = value; }
        }

        public UnitValue GasCost
        {
            get { return _gasCost; }
            set {
                // The incoming value is converted into CurrencyUnit rather than kept in its own
                // unit.
                ConvertUnitValues(value, ref _gasCost, _currencyUnit);
            }
        }

        public UnitValue CostOfElectricity
        {
            get { return _costOfElectricity; }
            set { ConvertUnitValues(value, ref _costOfElectricity, _currencyUnit); }
        }

        public UnitValue SpecificPower
        {
            get { return _specificPower; }
            set { ConvertUnitValues(value, ref _specificPower, _specificPowerUnit); }
        }

        public UnitValue OperatingPressure
        {
            get { return _operatingPressure; }
            set { ConvertUnitValues(value, ref _operatingPressure, _operatingPressureUnit); }
        }

        public GasType GasType
        {
            get { return _gasType; }
            set { _gasType = value; }
        }

        public string GasUnitName
        {
            get { return _gasUnitName; }
            set { _gasUnitName = value; }
        }

        public double OperatingHoursPerYear
        {
            get { return _operatingHoursPerYear; }
            set { _operatingHoursPerYear = value; }
        }

        public string CurrencyName
        {
            get { return _currencyName; }
            set { _currencyName = value; }
        }

        public PDQModeOperatingFrequency PDQModeOperatingFrequency
        {
            get { return _pdqModeOperatingFrequency; }
            set { _pdqModeOperatingFrequency = value; }
        }

        public OperatingConditions OperatingConditions
        {
            get { return _operatingConditions; }
            set { _operatingConditions = value; }
        }

        /// <summary>
        /// Starts from a new system of the same type, which has that type's default units and
        /// values, then assigns the listed members in order. OperatingPressureUnit is set before
        /// OperatingPressure, so the pressure ends up in the source's unit. FlowUnit, CurrencyUnit,
        /// SpecificPowerUnit and GasUnitName are not copied, so they keep the type's defaults, and
        /// costs and power are converted into those units. The clone holds its own UnitValue
        /// objects.
        /// </summary>
        public object Clone()
        {
            return new UnitSystem(UnitSystemType)
            {
                CurrencyName = CurrencyName,
                GasType = GasType,
                OperatingPressureUnit = OperatingPressureUnit,
                OperatingPressure = OperatingPressure,
                GasCost = GasCost,
                CostOfElectricity = CostOfElectricity,
                SpecificPower = SpecificPower,
                OperatingHoursPerYear = OperatingHoursPerYear,
                PDQModeOperatingFrequency = PDQModeOperatingFrequency,
                OperatingConditions = OperatingConditions,
            };
        }
    }

    /// <summary>
    /// A number paired with its Unit. The setters do no conversion, so assigning a different Unit
    /// reinterprets the number as it stands.
    /// </summary>
    public class UnitValue
    {
        private double _value;
        private Unit _unit;

        public UnitValue(double value, Unit unit)
        {
            _value = value;
            _unit = unit;
        }

        public UnitValue() { }

        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// Convert this value to another unit
        /// </summary>
        public double ToUnit(Unit otherUnit)
        {
            // Multiplies by this unit's factor and divides by otherUnit's factor. Example: 2 CFM
            // to l/min gives 56.6336932.
            return otherUnit.FromUnit(_unit, _value);
        }
    }
}
