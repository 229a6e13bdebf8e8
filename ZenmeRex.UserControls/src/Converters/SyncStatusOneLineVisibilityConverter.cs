/*
 * Shows the one-line sync status when there is no sync date to display. That is the case while
 * syncing or unable to connect with an empty date (DateTime.MinValue), and for the waiting and
 * not-set states whatever the date. All other cases collapse; SyncStatusTwoLineVisibilityConverter
 * shows its part only when the date is set.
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
	/// It is used to display two lines sync status if we have sync date or if we don't display sync date display just one line
	/// </summary>
	public class SyncStatusOneLineVisibilityConverter : MarkupExtension, IMultiValueConverter
	{
		private static readonly SyncStatusOneLineVisibilityConverter _converter = new SyncStatusOneLineVisibilityConverter();
		public override object ProvideValue(IServiceProvider provider)
		{
			return _converter;
		}

		#region Implementation of IMultiValueConverter
		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			// Unset values mean a binding has not resolved yet. Returning null here avoids the
			// casts below.
			if (value[0] == DependencyProperty.UnsetValue
				|| value[1] == DependencyProperty.UnsetValue)
			{
				return null;
			}
			// The casts throw unless the values are a SyncStatusEnum and a DateTime. In the
			// condition, && binds tighter than ||. For example, SyncInProgress with a real date
			// collapses, but SyncWaiting shows even with a date.
			var _isSyncing = (SyncStatusEnum)value[0];
			var date = (DateTime)value[1];
			return ((_isSyncing == SyncStatusEnum.SyncInProgress) && date == DateTime.MinValue || (_isSyncing == SyncStatusEnum.UnableToConnect) && date == DateTime.MinValue || _isSyncing == SyncStatusEnum.SyncWaiting || _isSyncing == SyncStatusEnum.SyncNotSet) ? Visibility.Visible : Visibility.Collapsed;
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
		#endregion Implementation of IMultiValueConverter
	}
}
