/*
 * Shows an icon only when the bound sync status equals the SyncStatusEnum member named by the
 * converter parameter, for example "SyncWaiting". A missing or unknown parameter name collapses
 * the icon.
 */
using ZenmeRex.UserControls.Helpers;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenmeRex.UserControls.Converters
{
	/// <summary>
	/// Sets visibility based on viewmodel property
	/// </summary>
	public class SyncStatusToIconVisibilityConverter : MarkupExtension, Catel.MVVM.Converters.IValueConverter
	{
		private static readonly SyncStatusToIconVisibilityConverter _converter = new SyncStatusToIconVisibilityConverter();
		public override object ProvideValue(IServiceProvider provider)
		{
			return _converter;
		}
		#region Implementation of IValueConverter

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// This cast sits outside the try, so a value that is not a SyncStatusEnum throws.
			var status = (SyncStatusEnum)value;
			try
			{
				// Parsing is case-sensitive. A null parameter, or a name that is not a member,
				// lands in the catch and collapses the icon.
				var compareWith = (SyncStatusEnum)Enum.Parse(typeof(SyncStatusEnum), parameter.ToString());
				return status == compareWith ? Visibility.Visible : Visibility.Collapsed;
			}
			catch
			{
				return Visibility.Collapsed;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Implementation of IValueConverter
	}
}
