/*
 * Holds a magnitude string, a numeric value and a modification date.
 */
using System;
namespace ZenmeRex.ModelEntities.CnxModelEntities.Interface
{
    public interface IResistanceGraphModel
    {
        #region public property

        string Magnitude { get; set; }

        double MeasValue { get; set; }

        DateTime ModifiedDate { get; set; }
        #endregion //public property
    }
}
