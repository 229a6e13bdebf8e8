/*
 * Builds the text for a checkbox that applies the chosen action to the remaining sync conflicts.
 * It takes two integers from a multi-binding, the current conflict index and then a total, and
 * uses localized strings. The plural form shows the count of remaining conflicts, the singular
 * form is used for exactly one, and otherwise the text is empty.
 */
using ZenmeRex.Language;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenmeRex.UserControls.Converters
{
	/// <summary>
	/// Converter for rendering checkbox text
	/// </summary>
	public class SyncConflictDoCommandForOtherConflictsTextConverter : MarkupExtension, IMultiValueConverter
	{
		/// <summary>
		/// A single stateless instance is shared by every XAML use through ProvideValue.
		/// </summary>
		private static readonly SyncConflictDoCommandForOtherConflictsTextConverter _converter = new SyncConflictDoCommandForOtherConflictsTextConverter();

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return _converter;
		}

		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Only int values are kept, in binding order, so fewer than two ints throws on
			// indexing. For example, index 2 of 5 gives diff 3 and the plural text with 3; 4 of 5
			// gives the singular text; 5 of 5 gives an empty string.
			var arr = values.OfType<int>().ToList();
			var conflictIndex = arr[0];
			var diff = arr[1] - conflictIndex;
			if (diff > 1)
			{
				return String.Format(LanguageLookup.GetString("DO_THIS_FOR_THE_NEXT_CONFLICTS"), diff);
			}

			if (diff == 1)
			{
				return LanguageLookup.GetString("DO_THIS_FOR_THE_NEXT_CONFLICT");
			}

			return String.Empty;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
