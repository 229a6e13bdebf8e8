/*
 * Picks the brush for a palette's low saturation color from a multi-binding holding a Saturation
 * and an ImageSourcePaletteModel. The first value of each type decides. Standard uses the model's
 * StandardSaturationLowColor, Black and Blue use fixed colors, and every other saturation type
 * falls back to the model's ColdColor. If either input is missing, the result is a transparent
 * brush.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;

namespace ZenmeRex.UserControls.Converters
{
	/// <summary>
	/// Get first saturation low color.
	/// </summary>
	public class SaturationLowConverter : IMultiValueConverter
	{
		/// <summary>
		/// Convert saturation low settings model to color brush
		/// </summary>
		#region IValueConverter members
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			var saturations = values.OfType<Saturation>().ToArray();
			var imageSettings = values.OfType<ImageSourcePaletteModel>().ToArray();
			// Returning a transparent brush instead of null keeps the bound fill a valid Brush
			// while either source is not yet available.
			if (!saturations.Any() || !imageSettings.Any())
			{
				return new SolidColorBrush(Colors.Transparent);
			}
			var saturation = saturations.First();
			var imageSetting = imageSettings.First();

			Color color;
			switch (saturation.Type)
			{
				case Selmetra.Thermography.SmartView.Components.PaletteSaturationType.Standard:
					color = imageSetting.StandardSaturationLowColor;
					break;
				case Selmetra.Thermography.SmartView.Components.PaletteSaturationType.Black:
					color = Colors.Black;
					break;
				case Selmetra.Thermography.SmartView.Components.PaletteSaturationType.Blue:
					color = Colors.Blue;
					break;
				// Any PaletteSaturationType value not named above ends here and takes the
				// palette's cold color.
				default:
					color = imageSetting.ColdColor;
					break;
			}
			return new SolidColorBrush(color);
		}
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
