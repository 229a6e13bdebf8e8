/*
 * Unpacks 16-bit packed date and time fields into DateTime values.
 */
using BriviFen.Utils;
using System;

namespace BriviFen.Utility
{
    public static class FlashAirUtils
    {
        //Encoding based on https://flashair-developers.com/ja/documents/api/fileinfo/

        public static DateTime DecodeDate(int encodedDate)
        {
            // Padding to 16 bits puts the year offset from 1980 in the first 7 characters, the
            // month in the next 4 and the day in the last 5; a zero month or day makes the
            // DateTime constructor throw.
            var binaryString = Convert.ToString(encodedDate, 2).PadLeft(16, '0');
            var yearString = binaryString.Substring(0, 7);
            int year = 1980 + Convert.ToInt32(yearString, 2);
            int month = Convert.ToInt32(binaryString.Substring(7, 4), 2);
            int day = Convert.ToInt32(binaryString.Substring(11, 5), 2);
            return new DateTime(year, month, day);
        }

        public static DateTime DecodeTime(int encodedTime)
        {
            // Bits 15-11 are hours, 10-5 minutes and 4-0 seconds. Seconds are stored in
            // two-second units, so they are doubled.
            var binaryString = Convert.ToString(encodedTime, 2).PadLeft(16, '0');
            int hour = Convert.ToInt32(binaryString.Substring(0, 5), 2);
            int minutes = Convert.ToInt32(binaryString.Substring(5, 6), 2);
            int seconds = Convert.ToInt32(binaryString.Substring(11, 5), 2) * 2;
            // Example: 0x8A6B yields 17:19:22; the date part is today's local date, not one read
            // from the input.
            var now = DateTime.Now;
            return new DateTime(now.Year, now.Month, now.Day, hour, minutes, seconds);
        }
    }
}
