/*
 * A named unit whose factor maps its values to a base unit by multiplication. Converting between
 * two units goes through that base.
 */
using System;

namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    public class Unit
    {
        private string _unitName;
        private double _conversion;

        public Unit(string unitName, double conversion)
        {
            _unitName = unitName;
            _conversion = conversion;
        }

        public Unit() { }

        public string UnitName
        {
            get { return _unitName; }
            set { _unitName = value; }
        }

        public double Conversion
        {
            get { return _conversion; }
            set { _conversion = value; }
        }

        /// <summary>
        /// Convert this Unit to baseUnit
        /// </summary>
        public double ToBaseUnit(double value)
        {
            return value * _conversion;
        }

        /// <summary>
        /// Converts a value given in unit into this unit by turning it into the base value and
        /// dividing by this unit's factor. Example: 100 in Flow.CubicFeetMinute converted into
        /// Flow.LiterMinute gives 2831.68466. A Unit built with the parameterless constructor has a
        /// factor of 0, so converting into it gives infinity or NaN.
        /// </summary>
        public double FromUnit(Unit unit, double value)
        {
            return unit.ToBaseUnit(value)/_conversion;
        }

    }
}
