/*
 * Maps a bound ITool to the pack path of its icon image. It upper-cases the tool's model, then
 * rewrites the key for the TIR family or for two tool names. A switch picks the icon file name,
 * several models share one file, and any model not listed falls back to the generic camera icon.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using ZenmeRex.Services.Tools;

namespace ZenmeRex.UserControls.Converters
{
	/// <summary>
	/// Defines the <see cref="ToolModelIconPathConverter"/> class.
	/// </summary>
	public class ToolModelIconPathConverter : MarkupExtension, Catel.MVVM.Converters.IValueConverter
	{
		/// <summary>
		/// A single stateless instance is shared by every XAML use through ProvideValue.
		/// </summary>
		private static readonly ToolModelIconPathConverter _converter = new ToolModelIconPathConverter();
		/// <summary>
		/// Icon file names under Themes/Icons/Tools. Several models map to the same file.
		/// </summary>
		private const string TIS60 = "TIS60.jpg";
		private const string TIS65 = "TIS65.jpg";
		private const string TI90 = "TI90.jpg";
		private const string TI95 = "TI95.jpg";
		private const string TI100 = "TI100.jpg";
		private const string TI105 = "TI105.jpg";
		private const string TI110 = "TI110.jpg";
		private const string TI125 = "TI125.jpg";
		private const string TI200 = "TI200.jpg";
		private const string TI300 = "TI300.jpg";
		private const string TI400 = "TI400.jpg";
		private const string TIX520 = "TIX520.jpg";
		private const string TIX560 = "TIX560.jpg";
		private const string INFRARED = "INFRARED.png";
		private const string TIX1000 = "TIX1000.png";
		private const string Cnx_1555 = "Cnx_1555.jpg";
		private const string DS703FC = "DS703FC.jpg";
		private const string SELMETRA_DESKTOP_ICON_CAMERA_TOOL_LARGE = "SELMETRA_desktop_icon_camera_tool_large.png";
		private const string RSE600 = "RSE600.png";
		private const string PTi120 = "PTi120.png";
		private const string Tis20 = "TIS20.jpg";
		private const string II900 = "II900.jpg";
		private const string II1030 = "II1030.png";
		private const string II1050 = "II1050.png";
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return _converter;
		}

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var imageSource = string.Empty;
			// A null value casts to a null tool, and the next line then throws.
			var tool = (ITool)value;
			// The model is upper-cased with the invariant culture, so case labels compared against
			// it must be upper case. The mixed-case "Phantom Camera" label can only be reached
			// through the name check below.
			var toolModel = tool.Model.ToUpperInvariant();
			// For example, "tir110" becomes "TIR110" and then "TI110", which selects TI110.jpg.
			// Replace rewrites every occurrence of "TIR", not only the prefix.
			if (toolModel.StartsWith("TIR"))
			{
				toolModel = toolModel.Replace("TIR", "TI");
			}
			else if (tool.Name.Equals("Phantom Camera"))
			{
				toolModel = "Phantom Camera";
			}
			else if (tool.Name.Equals("RSE600"))
			{
				toolModel = "RSE600";
			}
			switch (toolModel)
			{
				case "TIS60":
				case "TIS60+":
					imageSource = TIS60;
					break;
				case "TIS65":
					imageSource = TIS65;
					break;
				// TIS75 shares the TIS65 image, while "TIS75+" uses the TIS20 image further down.
				case "TIS75":
					imageSource = TIS65;
					break;
				case "TI90":
					imageSource = TI90;
					break;
				case "TI95":
					imageSource = TI95;
					break;
				case "TI100":
					imageSource = TI100;
					break;
				case "TI105":
					imageSource = TI105;
					break;
				case "TI110":
					imageSource = TI110;
					break;
				case "TI125":
					imageSource = TI125;
					break;
				case "TI200":
					imageSource = TI200;
					break;
				case "TI300":
					imageSource = TI300;
					break;
				case "TI400":
				case "TI450":
					imageSource = TI400;
					break;
				case "TIX520":
					imageSource = TIX520;
					break;
				case "TIX560":
					imageSource = TIX560;
					break;
				case "INFRARED CAMERA":
					imageSource = INFRARED;
					break;
				case "TIX660":
				case "TIX1000":
				case "Phantom Camera":
					imageSource = TIX1000;
					break;
				case "1555":
				case "1550":
				case "1550B":
				case "1550C":
					imageSource = Cnx_1555;
					break;
				case "DS703FC":
				case "DS701":
					imageSource = DS703FC;
					break;
				case "RSE600":
					imageSource = RSE600;
					break;
				case "PTI120":
					imageSource = PTi120;
					break;
				case "TIS20+":
				case "TIS55+":
				case "TIS75+":
					imageSource = Tis20;
					break;
				case "II900":
				case "II910":
				case "II915":
				case "II905":
				case "II500":
					imageSource = II900;
					break;
				case "II1030":
					imageSource = II1030;
					break;
				case "II1050":
					imageSource = II1050;
					break;
				// Every model not listed above, including an empty one, gets the generic camera
				// tool icon.
				default:
					imageSource = SELMETRA_DESKTOP_ICON_CAMERA_TOOL_LARGE;
					break;
			}
			if (string.IsNullOrEmpty(imageSource))
			{
				return null;
			}
			// Builds a pack URI into the ZenmeRex.UserControls assembly's tool icon folder.
			return $"/ZenmeRex.UserControls;component/Themes/Icons/Tools/{imageSource}";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
