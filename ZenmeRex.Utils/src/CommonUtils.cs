using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ZenmeRex.Utils
{
    /// <summary>
    /// Class CommonUtils.
    /// </summary>
    public static class CommonUtils
    {
        #region Constants
        /// <summary>
        /// Default date format
        /// </summary>
        private const string DATE_FORMAT = "MM/dd/yyyy hh:mm:ss tt";

        /// <summary>
        /// Required datetime format
        /// </summary>
        private static string _requiredDateTimeFormat;

        /// <summary>
        /// TOC's table font size
        /// </summary>
        private const int TOC_FONT_SIZE = 14;

        /// <summary>
        /// TOC's table font family
        /// </summary>
        private const string TOC_FONT_FAMILY = "Arial Bold";

        /// <summary>
        /// Default value 0
        /// </summary>
        private const int INITIAL_VALUE_ZERO = 0;
        #endregion

        #region Constructor
        /// <summary>
        /// Static constructor
        /// </summary>
        static CommonUtils()
        {
            _requiredDateTimeFormat = string.Empty;
            // Read once per process by the static constructor, so a change to the "DateFormat" app
            // setting needs a restart to take effect.
            if (ConfigurationManager.AppSettings["DateFormat"] != null)
            {
                _requiredDateTimeFormat = ConfigurationManager.AppSettings["DateFormat"];
            }
            else
            {
                _requiredDateTimeFormat = DATE_FORMAT;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Get Date in specific format.
        /// </summary>
        /// <param name="dateToConvert">Date to convert.</param>
        /// <param name="requiredDateFormat">specific format of date</param>
        /// <returns>formatted date </returns>
        public static string GetFormattedDateString(this DateTime dateToConvert, string requiredDateFormat = null)
        {
            if (!string.IsNullOrEmpty(requiredDateFormat))
            {
                // Formatting uses the current culture. With the default format, AM/PM designators
                // and separators therefore follow the user's locale.
                return dateToConvert.ToString(requiredDateFormat);
            }
            else
            {
                return dateToConvert.ToString(_requiredDateTimeFormat);
            }
        }

        /// <summary>
        /// Provides an extension for Observable Collections.
        /// Allwows the removal of multiple items using a condition.
        /// </summary>
        /// <typeparam name="T">List item type, any object type.</typeparam>
        /// <param name="coll">List of items</param>
        /// <param name="condition">Condition of removal</param>
        /// <returns>int the number of items removed</returns>
        public static int RemoveAll<T>(this ObservableCollection<T> coll, Func<T, bool> condition)
        {
            // The matches are copied to a list first, because removing items while enumerating the
            // collection would throw. Each Remove removes only the first equal item.
            List<T> itemsToRemove = coll.Where(condition).ToList();

            foreach (T itemToRemove in itemsToRemove)
            {
                coll.Remove(itemToRemove);
            }

            return itemsToRemove.Count;
        }

        /// <summary>
        /// Checks if [is nearly equal] [the specified f1].
        /// </summary>
        /// <param name="f1">The f1.</param>
        /// <param name="f2">The f2.</param>
        /// <returns>true if nearly equal</returns>
        public static bool NearlyEqual(this double f1, double f2)
        {
            // A fixed absolute tolerance of 1e-5, not relative to the size of the values. For
            // example, 1e-6 and 9e-6 count as equal.
            return Math.Abs(f1 - f2) < 0.00001;
        }

        /// <summary>
        /// Get sub string based on width
        /// </summary>
        /// <param name="content">Strings</param>
        /// <param name="width">width to fit</param>
        /// <returns>fit string</returns>
        public static string GetSubStringBasedOnWidth(string content, double width)
        {
            // Returns null, not an empty string, when the width is zero or negative or the content
            // is empty.
            if (width <= INITIAL_VALUE_ZERO || string.IsNullOrEmpty(content))
            {
                return null;
            }

            int length = content.Length;
            string updatedContentToFit;

            // Drops one character from the end at a time, measuring with 14 pt Arial Bold. If no
            // characters fit, the length reaches 0 and "" is returned, because empty text has zero
            // width.
            while (true)
            {
                updatedContentToFit = content.Substring(INITIAL_VALUE_ZERO, length);

                FormattedText formattedText = new FormattedText(updatedContentToFit, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(TOC_FONT_FAMILY), TOC_FONT_SIZE, Brushes.Black);

                if (formattedText.Width <= width)
                {
                    break;
                }

                --length;
            }

            return updatedContentToFit;
        }

        /// <summary>
        /// Formats the values.
        /// </summary>
        /// <param name="list">The list of strings.</param>
        public static string FormatValues(IList<string> list)
        {
            var formattedList = new List<string>();

            foreach (var item in list)
            {
                // Items are wrapped in double quotes without escaping any quotes they already
                // contain. Example: a,b gives "a","b".
                formattedList.Add(string.Format("\"{0}\"", item));
            }

            return string.Join<string>(",", formattedList);
        }

        /// <summary>
        /// Are the strings equal?
        /// </summary>
        /// <param name="first">The first string.</param>
        /// <param name="second">The second string.</param>
        /// <returns>True if the two strings are equal (at least one being null is OK)</returns>
        public static bool AreEqualStrings(string first, string second)
        {
            // Null and empty strings count as equal to each other. Otherwise the comparison is
            // ordinal and case-sensitive.
            if (string.IsNullOrEmpty(first))
            {
                return string.IsNullOrEmpty(second);
            }
            else
            {
                return string.Equals(first, second);
            }
        }
        #endregion
    }
}
