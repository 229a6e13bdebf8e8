/*
 * Holds one measured quantity with its state, magnitude, unit and value, and builds its display
 * text once, in the constructor. Each instance gets a new GUID string as MeasurementDetailId.
 * DisplayValue depends only on Value and StateCode at construction, so setting either of them
 * later leaves DisplayValue unchanged.
 */
using System;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Default
{
    public class CnxComplexData : ICnxComplexData
    {
        public string MeasurementDetailId { get; set; }
        public EeVeeStateCode StateCode { get; set; }
        public double Value { get; set; }
        public string DisplayValue { get; set; }
        public string Magnitude { get; set; }
        public string Unit { get; set; }
       
        public CnxComplexData(EeVeeStateCode stateCode, string magnitude, string unit , double value)
        {
            MeasurementDetailId = Guid.NewGuid().ToString();
            StateCode = stateCode;
            Magnitude = magnitude;
            Unit = unit;
            Value = value;

            // This must run after Value and StateCode are assigned, because the text is built from
            // them.
            PrepareDisplayValue();
        }

        private void PrepareDisplayValue()
        {
            // Example: 1234.567 rounds to 1234.57, and N2 formats it with group separators for the
            // current culture, giving "1,234.57" in en-US.
            double roundedValue = Math.Round(Value, 2);
            string formatedValueString = roundedValue.ToString("N2");

            // A StateCode not listed below leaves DisplayValue null.
            switch (StateCode)
            {
                case EeVeeStateCode.NotAssigned:
                    DisplayValue = string.Empty;
                    break;

                case EeVeeStateCode.Valid:
                    DisplayValue = formatedValueString;
                    break;

                case EeVeeStateCode.ActualValueLessThanSupplied:
                    // Example: a Value of 0.5 gives "<0.50".
                    DisplayValue = "<" + formatedValueString;
                    break;

                case EeVeeStateCode.ActualValueGreaterThanSupplied:
                    DisplayValue = ">" + formatedValueString;
                    break;

                case EeVeeStateCode.Invalid:
                    DisplayValue = "----";
                    break;
            }
        }
    }
}
