using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenmeRex.UserControls.Converters
{
	/// <summary>
	/// It is used to display two lines sync status if we have sync date or if we don't display sync date display just one line
	/// </summary>
	public class SyncStatusTwoLineVisibilityConverter : MarkupExtension, IMultiValueConverter
	{
		private static readonly SyncStatusTwoLineVisibilityConverter _converter = new SyncStatusTwoLineVisibilityConverter();
		public override object ProvideValue(IServiceProvider provider)
		{
			return _converter;
		}

		#region Implementation of IMultiValueConverter
		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			// Returns null until both bindings have values. Only the second value, the sync date,
			// is read.
			if (value[0] == DependencyProperty.UnsetValue
				|| value[1] == DependencyProperty.UnsetValue)
			{
				return null;
			}
			var date = (DateTime)value[1];
			// DateTime.MinValue means no sync date, so the second line is collapsed; any real date
			// shows it.
			return date != DateTime.MinValue ? Visibility.Visible : Visibility.Collapsed;
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
		#endregion Implementation of IMultiValueConverter
	}
}
