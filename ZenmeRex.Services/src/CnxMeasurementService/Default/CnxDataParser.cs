/*
 * Turns comma-separated device readings into measurement objects. Both public methods split the
 * incoming text on carriage returns and pass each record longer than five characters to
 * PrepareData, which reads nineteen fixed-position fields into a parser-data object. Integer
 * fields are read as hexadecimal by ToInt, and measured values go through
 * ParseComplexDataFromDevice, which strips leading zeros and trailing letter suffixes before
 * parsing a double. A malformed record throws inside PrepareData and is logged and skipped by the
 * caller, so the rest of the stream is still read.
 */
namespace ZenmeRex.Services.CnxMeasurementService.Default
{
    using ZenmeRex.Logger;
    using ZenmeRex.ModelEntities.CnxModelEntities.Default;
    using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
    using ZenmeRex.Services.CnxMeasurementService.Interface;
    using ZenmeRex.Utils;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public class CnxDataParser : ICnxDataParser
    {
        /// <summary>
        /// Text that names no member of ReasonForTestEnd leaves the out value at the enum's
        /// zero-valued default instead of throwing.
        /// </summary>
        private ReasonForTestEnd RetrieveReasonForTestEnd(string data)
        {
            Enum.TryParse(data, out ReasonForTestEnd reasonForTestEnd);
            return reasonForTestEnd;
        }

        /// <summary>
        /// The field is a hexadecimal count of seconds: "3C" becomes 60 seconds and is returned as
        /// "00:01:00", and unparseable text gives "00:00:00".
        /// </summary>
        private string ConvertToDateTime(string data)
        {
            TimeSpan ts = TimeSpan.FromSeconds(ToInt(data));
            return ts.ToString();
        }
       
        /// <summary>
        /// Every integer field is read as hexadecimal, so "1A" gives 26, and empty or invalid text
        /// gives 0 because the TryParse result is ignored.
        /// </summary>
        private int ToInt(string data)
        {
            int.TryParse(data, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int iValue);
            return iValue;
        }

        /// <summary>
        /// Only the exact text "1" counts as true; "01", "true" or an empty field give false.
        /// </summary>
        private bool ToBool(string data)
        {
            bool bValue = false;
            if (!string.IsNullOrEmpty(data))
            {
                bValue = data.Equals("1");
            }
            return bValue;
        }

        /// <summary>
        /// The hex state code is cast straight to EeVeeStateCode, and a value double cannot parse
        /// becomes 0.0.
        /// </summary>
        private ICnxComplexData ToComplexData(string stateCode, string magnitude, string unit, string value)
        {
            double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out double doubleValue);
            return new CnxComplexData((EeVeeStateCode)ToInt(stateCode), magnitude, unit, doubleValue);
        }

        /// <summary>
        /// For example "01F4" trims to "1F4" and gives 500; an all-zero field becomes empty and
        /// gives 0.
        /// </summary>
        private int PrepareTestVoltage(string value)
        {
            value = value.TrimStart('0');
            return ToInt(value);
        }

        /// <summary>
        /// A value may end in a unit letter, optionally preceded by a magnitude letter. "0012.5kV"
        /// trims to "12.5kV", giving magnitude "k" and 12.5; "5V" gives 5 with no magnitude; a lone
        /// letter gives 0.0; an empty or all-zero value gives 0. Trimming turns "0.5V" into ".5V",
        /// which still parses as 0.5.
        /// </summary>
        private ICnxComplexData ParseComplexDataFromDevice(string stateCode, string value, string unit)
        {
            value = value.TrimStart('0');
            if (value.Length > 0)
            {
                char lastChar = value[value.Length - 1];
                if (Char.IsLetter(lastChar))
                {
                    if (value.Length > 1)
                    {
                        char secondLastChar = value[value.Length - 2];
                        if (Char.IsLetter(secondLastChar))
                        {
                            string megnitude = secondLastChar.ToString();
                            // The ASCII 'u' prefix is shown as the micro sign.
                            megnitude = megnitude.Replace('u', 'µ');
                            return ToComplexData(stateCode, megnitude, unit, value.Substring(0, value.Length - 2));
                        }
                        else
                        {
                            return ToComplexData(stateCode, "", unit, value.Substring(0, value.Length - 1));
                        }
                    }
                    else
                    {
                        return ToComplexData(stateCode, "", unit, "0.0");
                    }
                }
                else
                {
                    return ToComplexData(stateCode, "", unit, value);
                }
            }
            else
            {
                return ToComplexData(stateCode, "", unit, "");
            }
        }

        private ICnxComplexData PrepareMeasuredVoltage(string stateCode, string value)
        {
            return ParseComplexDataFromDevice(stateCode, value,"V DC");
        }

        private ICnxComplexData PrepareMeasuredCurrent(string stateCode, string value)
        {
            return ParseComplexDataFromDevice(stateCode, value, "A DC");
        }

        private ICnxComplexData PrepareMeasuredResistance(string stateCode, string value)
        {
            return ParseComplexDataFromDevice(stateCode, value, "Ω");
        }

        private ICnxComplexData PrepareMeasuredCapacitance(string stateCode, string value)
        {
            return ParseComplexDataFromDevice(stateCode, value, "F");
        }

        /// <summary>
        /// PI and DAR values carry no unit or magnitude, so only leading zeros are removed before
        /// the double parse.
        /// </summary>
        private ICnxComplexData PrepareMeasuredPiData(string stateCode, string value)
        {
            return ToComplexData(stateCode,"", "", value.TrimStart('0'));
        }

        private ICnxComplexData PrepareMeasuredDarData(string stateCode, string value)
        {
            return ToComplexData(stateCode,"", "", value.TrimStart('0'));
        }

        /// <summary>
        /// Field positions: 0 reading number, 1 tag, 2 and 3 durations, 4 test voltage, 5 end
        /// reason, 6 ramp flag, then state-code/value pairs at 7–8, 9–10, 11–12, 13–14, 15–16 and
        /// 17–18. A record with fewer than nineteen fields throws IndexOutOfRangeException after
        /// the earlier properties are already set.
        /// </summary>
        private void PrepareData(string stream, IEeVeeParserData eeVeeModelData)
        {
            var splits = stream.Split(',');
            eeVeeModelData.ReadingNumber = ToInt(splits[0].Trim());
            eeVeeModelData.ReadingTag = splits[1].Trim();
            eeVeeModelData.TimeLimit = ConvertToDateTime(splits[2].Trim());
            eeVeeModelData.TestDuration = ConvertToDateTime(splits[3].Trim());
            eeVeeModelData.TestVoltage = PrepareTestVoltage(splits[4].Trim());
            eeVeeModelData.ReasonForTestEnd = RetrieveReasonForTestEnd(splits[5].Trim()).ToString();
            eeVeeModelData.RampOn = ToBool(splits[6].Trim());
            eeVeeModelData.Measured_Voltage = PrepareMeasuredVoltage(splits[7].Trim(), splits[8].Trim());
            eeVeeModelData.Measured_Current = PrepareMeasuredCurrent(splits[9].Trim(), splits[10].Trim());
            eeVeeModelData.Measured_Resistance = PrepareMeasuredResistance(splits[11].Trim(), splits[12].Trim());
            eeVeeModelData.Measured_Capacitance = PrepareMeasuredCapacitance(splits[13].Trim(), splits[14].Trim());
            eeVeeModelData.Measured_PI = PrepareMeasuredPiData(splits[15].Trim(), splits[16].Trim());
            // Only the Invalid state code gets the fixed display text; the DAR reading below
            // follows the same rule.
            if (eeVeeModelData.Measured_PI != null && eeVeeModelData.Measured_PI.StateCode == EeVeeStateCode.Invalid)
            {
                eeVeeModelData.Measured_PI.DisplayValue = "INVALID/UNSPEC";
            }
            eeVeeModelData.Measured_DAR = PrepareMeasuredDarData(splits[17].Trim(), splits[18].Trim());
            if (eeVeeModelData.Measured_DAR != null && eeVeeModelData.Measured_DAR.StateCode == EeVeeStateCode.Invalid)
            {
                eeVeeModelData.Measured_DAR.DisplayValue = "INVALID/UNSPEC";
            }
        }

        /// <summary>
        /// Each carriage-return-separated record becomes one entry. Pieces of five characters or
        /// fewer, such as the empty piece after a final carriage return, are skipped, and a record
        /// that throws is logged and dropped. An empty stream gives an empty list.
        /// </summary>
        public IList<IEeVeeParserData> PrepareEeVeeData(string stream)
        {
            IList<IEeVeeParserData> list = new List<IEeVeeParserData>();
            IEeVeeParserData eeVeeModelData;
            string[] streamSplits = stream.Split('\r');
            foreach (string split in streamSplits)
            {
                try
                {
                    if (split.Length > 5)
                    {
                        eeVeeModelData = new EeVeeParserData();
                        PrepareData(split, eeVeeModelData);
                        list.Add(eeVeeModelData);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("In PrepareEeVeeData : ", ex);
                }
            }
            return list;
        }

        /// <summary>
        /// Only the first record that parses is returned, stamped with the current UTC time; later
        /// records are ignored. If no record is long enough or every one throws, the result is
        /// null.
        /// </summary>
        public IEeVeeSeriesReadingParserData PrepareSeriesEeVeeData(string stream)
        {
            string[] streamSplits = stream.Split('\r');
            foreach (string split in streamSplits)
            {
                try
                {
                    if (split.Length > 5)
                    {
                        IEeVeeSeriesReadingParserData seriesEeVeeModelData = new EeVeeSeriesReadingParserData();
                        PrepareData(split, seriesEeVeeModelData);
                        // The timestamp is set only after parsing succeeds and comes from this
                        // machine's clock, not from the record.
                        seriesEeVeeModelData.CaptureDate = DateTime.UtcNow;
                        return seriesEeVeeModelData;
                    }
                }
                catch(Exception ex)
                {
                    // A failed record does not end the search; the loop moves on to the next
                    // piece.
                    ZenmeRexLogger.Logger.LogException("In PrepareEeVeeData : ", ex);
                }
            }
            return null;
        }
    }
}
