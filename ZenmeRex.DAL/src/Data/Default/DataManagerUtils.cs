/*
 * Reads typed values from the current row of a DbDataReader by column name, and returns a
 * caller-supplied or built-in default when the column holds DBNull. Every helper looks up the
 * column ordinal by name first, so a column name missing from the result set throws instead of
 * falling back to the default. Some helpers are extension methods and others must be called
 * statically. SafelyGetImage builds on SafelyGetByteArray.
 */
using System;
using System.Data.Common;
using System.Drawing;
using System.IO;

namespace ZenmeRex.DAL.Data.Default
{
    public static class DataManagerUtils
    {
        #region Get Data From Reader

        public static String SafelyGetString(this DbDataReader reader, String columnName, string defaultValue = null)
        {
            // The ordinal is looked up twice, once for the null check and once for the typed read.
            // The typed getter throws if the stored type does not match, so a non-null value is
            // never silently replaced by the default.
            return reader.IsDBNull(reader.GetOrdinal(columnName)) ? defaultValue : reader.GetString(reader.GetOrdinal(columnName));
        }

        public static DateTime SafelyGetDateTime(DbDataReader reader, String columnName, DateTime defaultValue)
        {
            // ToUniversalTime runs on the default as well as on the value read. A Local or
            // Unspecified value is shifted by the machine's offset, while a value of Kind Utc is
            // returned unchanged.
            return (reader.IsDBNull(reader.GetOrdinal(columnName)) ? defaultValue : reader.GetDateTime(reader.GetOrdinal(columnName))).ToUniversalTime();
        }

        public static DateTime SafelyGetLocalDateTime(DbDataReader reader, String columnName, DateTime defaultValue)
        {
            // Returns the value or the default as it is, with no time-zone conversion, unlike
            // SafelyGetDateTime.
            return reader.IsDBNull(reader.GetOrdinal(columnName)) ? defaultValue : reader.GetDateTime(reader.GetOrdinal(columnName));
        }

        public static int SafelyGetInt(this DbDataReader reader, String columnName, Int32 defaultValue = 0)
        {
            return reader.IsDBNull(reader.GetOrdinal(columnName)) ? defaultValue : reader.GetInt32(reader.GetOrdinal(columnName));
        }

        public static int? SafelyGetIntNullable(DbDataReader reader, String columnName, Int32? defaultValue = null)
        {
            return reader.IsDBNull(reader.GetOrdinal(columnName)) ? defaultValue : reader.GetInt32(reader.GetOrdinal(columnName));
        }

        public static byte[] SafelyGetByteArray(this DbDataReader reader, String columnName)
        {
            // A NULL column gives an empty array rather than null, so callers can test Length
            // directly. A non-null value that is not a byte array fails at the cast.
            return reader.IsDBNull(reader.GetOrdinal(columnName)) ? new Byte[0] : (byte[])reader[columnName];
        }

        public static Double SafelyGetDouble(DbDataReader reader, String columnName, Double defaultValue = 0)
        {
            return reader.IsDBNull(reader.GetOrdinal(columnName)) ? defaultValue : reader.GetDouble(reader.GetOrdinal(columnName));
        }

        public static Double? SafelyGetDoubleNullable(DbDataReader reader, String columnName, Double? defaultValue = 0)
        {
            // The default here is 0, not null, so a NULL column yields 0 unless the caller passes
            // null explicitly.
            return reader.IsDBNull(reader.GetOrdinal(columnName)) ? defaultValue : reader.GetDouble(reader.GetOrdinal(columnName));
        }
        public static Boolean SafelyGetBoolean(this DbDataReader reader, String columnName, Boolean defaultValue)
        {
            return reader.IsDBNull(reader.GetOrdinal(columnName)) ? defaultValue : reader.GetBoolean(reader.GetOrdinal(columnName));
        }

        public static decimal SafelyGetDecimal(DbDataReader reader, String columnName, Decimal defaultValue = 0)
        {
            return reader.IsDBNull(reader.GetOrdinal(columnName)) ? defaultValue : reader.GetDecimal(reader.GetOrdinal(columnName));
        }

        public static decimal? SafelyGetDecimalNullable(DbDataReader reader, String columnName, Decimal? defaultValue = null)
        {
            return reader.IsDBNull(reader.GetOrdinal(columnName)) ? defaultValue : reader.GetDecimal(reader.GetOrdinal(columnName));
        }

        /// <summary>
        /// Safely loads the image from a byte array field in the database
        /// </summary>
        public static Image SafelyGetImage(DbDataReader reader, String columnName)
        {
            // A NULL column returns an empty array, which the length check below turns into a null
            // image.
            byte[] imgData = SafelyGetByteArray(reader, columnName);

            //Correct for data less than 10 bytes. (offset because of png additional bytes smallest image)
            if (imgData.Length < 10)
                return null;

            // The stream must stay open for the lifetime of the image, as GDI+ reads from it later.
            var ms = new MemoryStream(imgData);
            return Image.FromStream(ms);
        }
        #endregion
    }
}
