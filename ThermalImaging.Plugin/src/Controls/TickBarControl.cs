using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace ThermalImaging.Plugin.Controls
{
    /// <summary>
    /// Renders single tickbar control on the thermal image grid.
    /// </summary>
    public class TickBarControl : TickBar
    {
        /// <summary>
        /// Renders the temperature labels on the tickbar control
        /// </summary>
        /// <param name="dc"></param>
        protected override void OnRender(DrawingContext dc)
        {
            // Scale factors applied to Minimum and Maximum; at 1.0 the slider values are drawn
            // unchanged.
            double minValue = 1.0;
            double maxValue = 1.0;
            Size area = new Size(this.ActualWidth, this.ActualHeight);

            // A zero height would make the division below divide by zero, so nothing is drawn.
            if (area.Height == 0) return;

            double tickGap = 50.0;

            // Chooses the step so labels fall 50 px apart. Example: Maximum 40, Minimum 20, height
            // 200 gives 50 * 20 / 200 = 5.
            TickFrequency = (int)tickGap * Math.Abs((Maximum * maxValue) - (Minimum * minValue)) / area.Height;

            // One label per step plus one for the end, so 20 / 5 + 1 = 5 labels: 40, 35, 30, 25,
            // 20.
            int tickCount = (int)(Math.Abs((Maximum * maxValue) - (Minimum * minValue)) / TickFrequency) + 1;
            FormattedText formText = null;
            string text = string.Empty;

            for (int index = 0; index < tickCount; index++)
            {
                // The first label, and the last when its row falls on the bottom edge, show the
                // exact bounds, so rounding in the step never shifts the ends.
                if (index == 0)
                    text = (Maximum * maxValue).ToString("F1");
                else if (index == tickCount - 1 && tickGap * index == area.Height)
                    text = (Minimum * minValue).ToString("F1");
                else
                    text = Convert.ToDouble((Maximum * maxValue) - (TickFrequency *index)).ToString("F1");

                ZenmeRex.UserControls.Converters.ColorToBrushConverter converter = new ZenmeRex.UserControls.Converters.ColorToBrushConverter();

                SolidColorBrush brushText = (SolidColorBrush)converter.Convert(ColorConverter.ConvertFromString("#333333"), null, null, null);
                // A fixed en-US culture keeps the decimal point a dot whatever the user's locale.
                formText = new FormattedText(text, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 10, brushText);
                SolidColorBrush lineBrush = (SolidColorBrush)converter.Convert(ColorConverter.ConvertFromString("#666666"), null, null, null);            
                // Rows are placed by tickGap, not by value, so labels sit at y = 3, 53, 103 and so
                // on from the top.
                Geometry textGeometry = formText.BuildGeometry(new Point(10, (tickGap * index) + 3));

                dc.DrawGeometry(lineBrush, new System.Windows.Media.Pen(lineBrush, 0.6), textGeometry);
            }
        }
    }
}
