using System;

namespace FlashAir.Plugin
{
    /// <summary>
    /// Class FlashAirUtils.
    /// </summary>
    public static class FlashAirUtils
    {
        /// <summary>
        /// Decodes the date
        /// </summary>
        /// <param name="encodedDate">The encoded date.</param>
        /// <returns>DateTime.</returns>
        public static DateTime DecodeDate(int encodedDate)
        {
            // The value is FAT-packed: 7 bits of year counted from 1980, then 4 bits of month,
            // then 5 bits of day. For example, 0x5A21 gives 1980+45 = 2025, month 1, day 1. An
            // invalid month or day, such as 0, makes the DateTime constructor throw.
            string dateAsBinary = Convert.ToString(encodedDate, 2).PadLeft(16, '0');
            string yearBinary = dateAsBinary.Substring(0, 7);

            int year = 1980 + Convert.ToInt32(yearBinary, 2);
            int month = Convert.ToInt32(dateAsBinary.Substring(7, 4), 2);
            int day = Convert.ToInt32(dateAsBinary.Substring(11, 5), 2);

            DateTime date = new DateTime(year, month, day);
            return date;
        }

        /// <summary>
        /// Decodes the time
        /// </summary>
        /// <param name="encodedTime">The encoded time.</param>
        /// <returns>DateTime.</returns>
        public static DateTime DecodeTime(int encodedTime)
        {
            // Bits are split 5/6/5 into hour, minute and seconds. For example, 0x6000 gives
            // 12:00:00. The seconds field counts two-second units, so it is doubled, and a stored
            // value above 29 throws.
            string timeAsBinary = Convert.ToString(encodedTime, 2).PadLeft(16, '0');
            int hours = Convert.ToInt32(timeAsBinary.Substring(0, 5), 2);
            int minutes = Convert.ToInt32(timeAsBinary.Substring(5, 6), 2);
            int seconds = Convert.ToInt32(timeAsBinary.Substring(11, 5), 2) * 2;

            // Field doesn't contain any date data, only use the current date.
            DateTime now = DateTime.Now;
            DateTime time = new DateTime(now.Year, now.Month, now.Day, hours, minutes, seconds);
            return time;
        }

    }
}
