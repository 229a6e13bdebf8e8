/*
 * A complex data value that also carries its own capture date.
 */
using System;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Interface
{
    public interface ISeriesReadingComplexData : ICnxComplexData
    {
        #region Public property

        DateTime CaptureDate { get; set; }

        #endregion Public property
    }
}
