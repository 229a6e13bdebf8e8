/*
 * Shows or hides the checkbox for the remaining conflicts. It is hidden when the current conflict
 * index equals the total count taken from a multi-binding. Unlike the text converter, the count
 * comes first here and the index second.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenmeRex.UserControls.Converters
{
	/// <summary>
	/// Converter for showing or hiding checkbox for other conflicts
	/// </summary>
	public class SyncConflictDoCommandForOtherConflictsVisibilityConverter : MarkupExtension, IMultiValueConverter
	{
		private static readonly SyncConflictDoCommandForOtherConflictsVisibilityConverter _converter = new SyncConflictDoCommandForOtherConflictsVisibilityConverter();

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return _converter;
		}

		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Non-int values are dropped, and fewer than two ints throws on indexing. Hidden keeps
			// the checkbox's layout space. Any index other than the count, including one past it,
			// stays visible.
			var arr = values.OfType<int>().ToList();
			var allConflictsCount = arr[0];
			var conflictIndex = arr[1];
			return allConflictsCount == conflictIndex ? Visibility.Hidden : Visibility.Visible;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
