using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Data.Model;
using System;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Class to customize the SciChart DateTimeLabelProvider which is the provider of labels for DateTime type axis.
    /// </summary>
    public class SciChartCustomDateTimeLabelProvider : DateTimeLabelProvider
    {
        #region Public Methods

        /// <summary>
        /// Called when the Axis starts drawing in order to perform label measurements for performance
        /// </summary>
        public override void OnBeginAxisDraw()
        {
        }

        public override string FormatLabel(IComparable dataValue)
        {
            // Values at midnight show only the date. Other values add a second line with the time
            // to hundredths of a second, e.g. "14:05:09.12". The value must be a DateTime.
            if(((DateTime)dataValue).TimeOfDay==TimeSpan.Zero)
            {
                return (((DateTime)dataValue).ToString("MM.dd.yyyy"));
            }
            else
            {
                return (((DateTime)dataValue).ToString("MM.dd.yyyy\r\nHH:mm:ss.ff"));
            }
        }

        public override string FormatCursorLabel(IComparable dataValue)
        {
            // Cursor labels use the default DateTime.ToString of the current culture, not the axis
            // format.
            return dataValue.ToString();
        }

        #endregion
    }
}
