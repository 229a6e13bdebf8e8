/*
 * Converts between the text symbols of reading units and SI prefixes and their enum values, maps
 * two state-code enums to each other, rescales numbers from one SI prefix to another, and formats
 * a value with a state marker for display. The only instance is built in the static constructor
 * and reached through Instance. The class holds no other state, so its methods can be called in
 * any order. Rescaling runs from ConvertResistanceUnits, which picks the target power of ten,
 * through ConvertFromResistance, which picks the source power, to PerformResistanceConversion,
 * which does the arithmetic. Two methods parse prefix strings, and they differ only in whether
 * uppercase "K" counts as kilo.
 */
using System;
using System.Collections.Generic;

namespace ZenmeRex.Utils
{
    public class CnxUtils
    {
        /// <summary>
        /// Assigned once by the static constructor and never replaced, so every caller of Instance
        /// shares the same object.
        /// </summary>
        private static readonly CnxUtils _instance;

        /// <summary>
        /// Rescales a number given two powers of ten: value × 10^from ÷ 10^to. For example, 2.5
        /// with from = 3 (kilo) and to = 6 (mega) gives 2500 ÷ 1,000,000 = 0.0025. All the work is
        /// double arithmetic through Math.Pow.
        /// </summary>
        private double PerformResistanceConversion(double value, int fromConversionValueInTens,
            int toConversionValueInTens)
        {
            double fromValueInTens = value * Math.Pow(10, fromConversionValueInTens);
            double toValueInTens = Math.Pow(10, toConversionValueInTens);
            return fromValueInTens / toValueInTens;
        }

        /// <summary>
        /// Turns the source prefix into its exponent and passes it on with the target exponent
        /// chosen by ConvertResistanceUnits. NONE means the base unit and uses exponent 0.
        /// </summary>
        private double ConvertFromResistance(Magnitude fromMagintude, double value, int toConversionValueInTens)
        {
            switch (fromMagintude)
            {
                case Magnitude.BLE_READING_MAGNITUDE_ATTO:
                    return PerformResistanceConversion(value, -18, toConversionValueInTens);
                case Magnitude.BLE_READING_MAGNITUDE_FEMTO:
                    return PerformResistanceConversion(value, -15, toConversionValueInTens);
                case Magnitude.BLE_READING_MAGNITUDE_PICO:
                    return PerformResistanceConversion(value, -12, toConversionValueInTens);
                case Magnitude.BLE_READING_MAGNITUDE_NANO:
                    return PerformResistanceConversion(value, -9, toConversionValueInTens);
                case Magnitude.BLE_READING_MAGNITUDE_MICRO:
                    return PerformResistanceConversion(value, -6, toConversionValueInTens);
                case Magnitude.BLE_READING_MAGNITUDE_MILLI:
                    return PerformResistanceConversion(value, -3, toConversionValueInTens);
                case Magnitude.BLE_READING_MAGNITUDE_KILO:
                    return PerformResistanceConversion(value, 3, toConversionValueInTens);
                case Magnitude.BLE_READING_MAGNITUDE_MEGA:
                    return PerformResistanceConversion(value, 6, toConversionValueInTens);
                case Magnitude.BLE_READING_MAGNITUDE_GIGA:
                    return PerformResistanceConversion(value, 9, toConversionValueInTens);
                case Magnitude.BLE_READING_MAGNITUDE_TERA:
                    return PerformResistanceConversion(value, 12, toConversionValueInTens);
                case Magnitude.BLE_READING_MAGNITUDE_PETA:
                    return PerformResistanceConversion(value, 15, toConversionValueInTens);
                case Magnitude.BLE_READING_MAGNITUDE_EXA:
                    return PerformResistanceConversion(value, 18, toConversionValueInTens);
                case Magnitude.BLE_READING_MAGNITUDE_NONE:
                    return PerformResistanceConversion(value, 0, toConversionValueInTens);
                // Any enum value without a case gives 0 whatever the input value is.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The runtime runs a static constructor once, before the type is first used, so _instance
        /// is ready before anyone reads Instance.
        /// </summary>
        static CnxUtils()
        {
            _instance = new CnxUtils();
        }

        /// <summary>
        /// Private, so no other instance can be created outside this class.
        /// </summary>
        private CnxUtils()
        {
        }

        public static CnxUtils Instance => _instance;


        /// <summary>
        /// Matching is exact and case-sensitive, and the space counts. "VAC", "v ac" or null fall
        /// through to NONE. For the six listed symbols it is the exact inverse of
        /// ConvertUnitEnumToSymbol.
        /// </summary>
        public Unit ConvertUnitSymbolToEnum(string symbol)
        {
            switch (symbol)
            {
                case "V AC":
                    return Unit.BLE_READING_UNIT_VAC;
                case "V DC":
                    return Unit.BLE_READING_UNIT_VDC;
                case "A AC":
                    return Unit.BLE_READING_UNIT_AAC;
                case "A DC":
                    return Unit.BLE_READING_UNIT_ADC;
                case "Ω":
                    return Unit.BLE_READING_UNIT_OHMS;
                case "F":
                    return Unit.BLE_READING_UNIT_FARADS;
                default:
                    // Any symbol not listed, including an empty string, maps here.
                    return Unit.BLE_READING_UNIT_NONE;
            }
        }

        /// <summary>
        /// Gives back the same strings that ConvertUnitSymbolToEnum accepts, so the six units
        /// round-trip unchanged.
        /// </summary>
        public string ConvertUnitEnumToSymbol(Unit unit)
        {
            switch (unit)
            {
                case Unit.BLE_READING_UNIT_VAC:
                    return "V AC";
                case Unit.BLE_READING_UNIT_VDC:
                    return "V DC";
                case Unit.BLE_READING_UNIT_AAC:
                    return "A AC";
                case Unit.BLE_READING_UNIT_ADC:
                    return "A DC";
                case Unit.BLE_READING_UNIT_OHMS:
                    return "Ω";
                case Unit.BLE_READING_UNIT_FARADS:
                    return "F";
                default:
                    // NONE and any unlisted unit become an empty string, which
                    // ConvertUnitSymbolToEnum maps back to NONE.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Case decides the prefix: "m" is milli but "M" is mega, and "p" is pico but "P" is peta.
        /// Only lowercase "k" is kilo here; "K" falls to NONE, unlike in
        /// ConvertToMagnitudeFromString. The micro entry is compared by exact character, so a
        /// character that only looks the same does not match.
        /// </summary>
        public Magnitude ConvertMagnitudeStringToEnum(string magnitude)
        {
            switch (magnitude)
            {
                case "a":
                    return Magnitude.BLE_READING_MAGNITUDE_ATTO;
                case "f":
                    return Magnitude.BLE_READING_MAGNITUDE_FEMTO;
                case "p":
                    return Magnitude.BLE_READING_MAGNITUDE_PICO;
                case "n":
                    return Magnitude.BLE_READING_MAGNITUDE_NANO;
                case "µ":
                    return Magnitude.BLE_READING_MAGNITUDE_MICRO;
                case "m":
                    return Magnitude.BLE_READING_MAGNITUDE_MILLI;
                case "k":
                    return Magnitude.BLE_READING_MAGNITUDE_KILO;
                case "M":
                    return Magnitude.BLE_READING_MAGNITUDE_MEGA;
                case "G":
                    return Magnitude.BLE_READING_MAGNITUDE_GIGA;
                case "T":
                    return Magnitude.BLE_READING_MAGNITUDE_TERA;
                case "P":
                    return Magnitude.BLE_READING_MAGNITUDE_PETA;
                case "E":
                    return Magnitude.BLE_READING_MAGNITUDE_EXA;
                default:
                    return Magnitude.BLE_READING_MAGNITUDE_NONE;
            }
        }

        /// <summary>
        /// Inverse of ConvertMagnitudeStringToEnum: each listed prefix gives back the symbol that
        /// method accepts.
        /// </summary>
        public string ConvertMagnitudeEnumToSymbol(Magnitude magnitude)
        {
            switch (magnitude)
            {
                case Magnitude.BLE_READING_MAGNITUDE_ATTO:
                    return "a";
                case Magnitude.BLE_READING_MAGNITUDE_FEMTO:
                    return "f";
                case Magnitude.BLE_READING_MAGNITUDE_PICO:
                    return "p";
                case Magnitude.BLE_READING_MAGNITUDE_NANO:
                    return "n";
                case Magnitude.BLE_READING_MAGNITUDE_MICRO:
                    return "µ";
                case Magnitude.BLE_READING_MAGNITUDE_MILLI:
                    return "m";
                case Magnitude.BLE_READING_MAGNITUDE_KILO:
                    return "k";
                case Magnitude.BLE_READING_MAGNITUDE_MEGA:
                    return "M";
                case Magnitude.BLE_READING_MAGNITUDE_GIGA:
                    return "G";
                case Magnitude.BLE_READING_MAGNITUDE_TERA:
                    return "T";
                case Magnitude.BLE_READING_MAGNITUDE_PETA:
                    return "P";
                case Magnitude.BLE_READING_MAGNITUDE_EXA:
                    return "E";
                // NONE and any unlisted value give an empty string, so a base-unit value carries
                // no prefix text.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Maps the short state code to the fuller State enum. Note that LessThanSupplied maps to
        /// LESS_THAN_VALUE, not LESS_THAN.
        /// </summary>
        public State ConvertEeVeeStateCodeToFullStateCode(EeVeeStateCode eeVeeStateCode)
        {
            switch (eeVeeStateCode)
            {
                case EeVeeStateCode.NotAssigned:
                    return State.BLE_READING_STATE_BLANK;
                case EeVeeStateCode.Valid:
                    return State.BLE_READING_STATE_NORMAL;
                case EeVeeStateCode.Invalid:
                    return State.BLE_READING_STATE_INVALID;
                case EeVeeStateCode.ActualValueLessThanSupplied:
                    return State.BLE_READING_STATE_LESS_THAN_VALUE;
                case EeVeeStateCode.ActualValueGreaterThanSupplied:
                    return State.BLE_READING_STATE_GREATER_THAN;
                // A code outside the listed five is shown as NORMAL. The reverse method defaults
                // to NotAssigned instead, so the two defaults are not symmetric.
                default:
                    return State.BLE_READING_STATE_NORMAL;
            }
        }

        /// <summary>
        /// Reverse mapping of ConvertEeVeeStateCodeToFullStateCode.
        /// </summary>
        public EeVeeStateCode ConvertFullStateCodeToEeVeeStateCode(State state)
        {
            switch (state)
            {
                case State.BLE_READING_STATE_BLANK:
                    return EeVeeStateCode.NotAssigned;
                case State.BLE_READING_STATE_NORMAL:
                    return EeVeeStateCode.Valid;
                case State.BLE_READING_STATE_INVALID:
                    return EeVeeStateCode.Invalid;
                case State.BLE_READING_STATE_LESS_THAN_VALUE:
                // Both less-than states fold into one code. So LESS_THAN taken forward and back
                // returns as LESS_THAN_VALUE.
                case State.BLE_READING_STATE_LESS_THAN:
                    return EeVeeStateCode.ActualValueLessThanSupplied;
                case State.BLE_READING_STATE_GREATER_THAN:
                    return EeVeeStateCode.ActualValueGreaterThanSupplied;
                default:
                    return EeVeeStateCode.NotAssigned;
            }
        }

        /// <summary>
        /// Gives the power of ten for a prefix string; for example, "µ" gives -6 and "G" gives 9.
        /// It parses through ConvertMagnitudeStringToEnum, so uppercase "K", unknown strings and an
        /// empty string all give 0, the same as no prefix.
        /// </summary>
        public int MagnitudeToPowerConverter(string magnitude)
        {
            switch (ConvertMagnitudeStringToEnum(magnitude))
            {
                case Magnitude.BLE_READING_MAGNITUDE_ATTO:
                    return -18;
                case Magnitude.BLE_READING_MAGNITUDE_FEMTO:
                    return -15;
                case Magnitude.BLE_READING_MAGNITUDE_PICO:
                    return -12;
                case Magnitude.BLE_READING_MAGNITUDE_NANO:
                    return -9;
                case Magnitude.BLE_READING_MAGNITUDE_MICRO:
                    return -6;
                case Magnitude.BLE_READING_MAGNITUDE_MILLI:
                    return -3;
                case Magnitude.BLE_READING_MAGNITUDE_KILO:
                    return 3;
                case Magnitude.BLE_READING_MAGNITUDE_MEGA:
                    return 6;
                case Magnitude.BLE_READING_MAGNITUDE_GIGA:
                    return 9;
                case Magnitude.BLE_READING_MAGNITUDE_TERA:
                    return 12;
                case Magnitude.BLE_READING_MAGNITUDE_PETA:
                    return 15;
                case Magnitude.BLE_READING_MAGNITUDE_EXA:
                    return 18;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The first argument is the target prefix and the second is the source. For example,
        /// converting 4700 from NONE to KILO picks the target exponent 3 here;
        /// ConvertFromResistance picks the source exponent 0, giving 4700 × 1 ÷ 1000 = 4.7.
        /// </summary>
        public double ConvertResistanceUnits(Magnitude magintudeToConvert, Magnitude fromMagintude, double value)
        {
            // Stays 0 if the target prefix has no case below, so an unlisted target gives 0.
            double convertedvalue = 0;

            // The same prefix returns the input untouched, with no multiply and divide.
            if (magintudeToConvert == fromMagintude)
            {
                return value;
            }

            switch (magintudeToConvert)
            {
                case Magnitude.BLE_READING_MAGNITUDE_EXA:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, 18);
                    break;
                case Magnitude.BLE_READING_MAGNITUDE_PETA:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, 15);
                    break;
                case Magnitude.BLE_READING_MAGNITUDE_TERA:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, 12);
                    break;
                case Magnitude.BLE_READING_MAGNITUDE_GIGA:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, 9);
                    break;
                case Magnitude.BLE_READING_MAGNITUDE_MEGA:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, 6);
                    break;
                case Magnitude.BLE_READING_MAGNITUDE_KILO:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, 3);
                    break;
                case Magnitude.BLE_READING_MAGNITUDE_MILLI:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, -3);
                    break;
                case Magnitude.BLE_READING_MAGNITUDE_MICRO:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, -6);
                    break;
                case Magnitude.BLE_READING_MAGNITUDE_NANO:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, -9);
                    break;
                case Magnitude.BLE_READING_MAGNITUDE_PICO:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, -12);
                    break;
                case Magnitude.BLE_READING_MAGNITUDE_FEMTO:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, -15);
                    break;
                case Magnitude.BLE_READING_MAGNITUDE_ATTO:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, -18);
                    break;
                case Magnitude.BLE_READING_MAGNITUDE_NONE:
                    convertedvalue = ConvertFromResistance(fromMagintude, value, 0);
                    break;
            }

            return convertedvalue;
        }

        /// <summary>
        /// Checks prefixes from largest (exa) to smallest (atto) and returns the first one present,
        /// so the order of the list does not matter. For example, ["m", "k", "µ"] gives KILO. An
        /// empty list, or one with no known symbol, gives NONE. The list must not be null, because
        /// Contains is called on it directly. Matching uses ordinary case-sensitive string
        /// equality.
        /// </summary>
        public Magnitude DecideHighestMagnitude(List<string> magnitudeStringList)
        {
            if (magnitudeStringList.Contains("E"))
            {
                return Magnitude.BLE_READING_MAGNITUDE_EXA;
            }

            if (magnitudeStringList.Contains("P"))
            {
                return Magnitude.BLE_READING_MAGNITUDE_PETA;
            }

            if (magnitudeStringList.Contains("T"))
            {
                return Magnitude.BLE_READING_MAGNITUDE_TERA;
            }

            if (magnitudeStringList.Contains("G"))
            {
                return Magnitude.BLE_READING_MAGNITUDE_GIGA;
            }

            if (magnitudeStringList.Contains("M"))
            {
                return Magnitude.BLE_READING_MAGNITUDE_MEGA;
            }

            // Both cases of K are accepted here, as in ConvertToMagnitudeFromString, so an entry
            // of "K" is not missed.
            if (magnitudeStringList.Contains("K") || magnitudeStringList.Contains("k"))
            {
                return Magnitude.BLE_READING_MAGNITUDE_KILO;
            }

            // Lowercase only: "m" is milli, and "M" was already taken as mega above.
            if (magnitudeStringList.Contains("m"))
            {
                return Magnitude.BLE_READING_MAGNITUDE_MILLI;
            }

            if (magnitudeStringList.Contains("µ"))
            {
                return Magnitude.BLE_READING_MAGNITUDE_MICRO;
            }

            if (magnitudeStringList.Contains("n"))
            {
                return Magnitude.BLE_READING_MAGNITUDE_NANO;
            }

            if (magnitudeStringList.Contains("p"))
            {
                return Magnitude.BLE_READING_MAGNITUDE_PICO;
            }

            if (magnitudeStringList.Contains("f"))
            {
                return Magnitude.BLE_READING_MAGNITUDE_FEMTO;
            }

            if (magnitudeStringList.Contains("a"))
            {
                return Magnitude.BLE_READING_MAGNITUDE_ATTO;
            }

            return Magnitude.BLE_READING_MAGNITUDE_NONE;
        }

        /// <summary>
        /// Same mapping as ConvertMagnitudeStringToEnum except that "K" is also accepted as kilo.
        /// Callers that may see uppercase K should use this one or DecideHighestMagnitude.
        /// </summary>
        public Magnitude ConvertToMagnitudeFromString(string magnitude)
        {
            switch (magnitude)
            {
                case "E":
                    return Magnitude.BLE_READING_MAGNITUDE_EXA;
                case "P":
                    return Magnitude.BLE_READING_MAGNITUDE_PETA;
                case "T":
                    return Magnitude.BLE_READING_MAGNITUDE_TERA;
                case "G":
                    return Magnitude.BLE_READING_MAGNITUDE_GIGA;
                case "M":
                    return Magnitude.BLE_READING_MAGNITUDE_MEGA;
                case "K":
                case "k":
                    return Magnitude.BLE_READING_MAGNITUDE_KILO;
                case "m":
                    return Magnitude.BLE_READING_MAGNITUDE_MILLI;
                case "µ":
                    return Magnitude.BLE_READING_MAGNITUDE_MICRO;
                case "n":
                    return Magnitude.BLE_READING_MAGNITUDE_NANO;
                case "p":
                    return Magnitude.BLE_READING_MAGNITUDE_PICO;
                case "f":
                    return Magnitude.BLE_READING_MAGNITUDE_FEMTO;
                case "a":
                    return Magnitude.BLE_READING_MAGNITUDE_ATTO;
                default:
                    return Magnitude.BLE_READING_MAGNITUDE_NONE;
            }
        }

        /// <summary>
        /// Builds the text shown for a value. Valid shows the rounded number, the two comparison
        /// states prefix "&lt;" or "&gt;", Invalid shows "----" whatever the value, and NotAssigned
        /// shows nothing. For example, 12.3456 with ActualValueGreaterThanSupplied gives
        /// "&gt;12.35".
        /// </summary>
        public string StateCodeToDisplayValueConverter(double value, EeVeeStateCode stateCode)
        {
            // Stays empty for any state code without a case below.
            string displayValue = string.Empty;
            // Math.Round with no mode rounds a midpoint to the even digit, so 0.125 becomes 0.12,
            // not 0.13.
            double roundedValue = Math.Round(value, 2);
            // ToString with no format uses the current culture, so the decimal separator may be a
            // comma. Trailing zeros are dropped, so 3.10 shows as "3.1".
            string stringVal = roundedValue.ToString();

            switch (stateCode)
            {
                case EeVeeStateCode.NotAssigned:
                    displayValue = "";
                    break;
                case EeVeeStateCode.Valid:
                    displayValue = stringVal;
                    break;
                case EeVeeStateCode.ActualValueLessThanSupplied:
                    displayValue = "<" + stringVal;
                    break;
                case EeVeeStateCode.ActualValueGreaterThanSupplied:
                    displayValue = ">" + stringVal;
                    break;
                case EeVeeStateCode.Invalid:
                    displayValue = "----";
                    break;
            }

            return displayValue;
        }
    }
}
