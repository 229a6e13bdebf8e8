/*
 * Turns a sequence of objects of type T into delimited text. The output has three parts: optional
 * metadata key/value rows, then an optional header row, then one row per object. The header row
 * uses each public property's DisplayName attribute, or the property name when the attribute is
 * missing or empty. All cells go through MakeValueCsvFriendly, and the separator chosen at
 * construction also decides which values get quoted. ExportToFile writes the text as UTF-16 bytes,
 * either replacing the file or appending only data rows to it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Reflection;
using System.Text;
using System.IO;
using System.ComponentModel;

namespace ZenmeRex.Services.Export.Default
{
    public class CsvExporter<T> : IExporter
        where T : class
    {
        /// <summary>
        /// Holds the separator passed to the constructor, which need not be a comma; the
        /// constructor's assignment replaces this initial value.
        /// </summary>
        readonly string COMMA = ",";
        readonly IEnumerable<T> _objects;
        readonly IDictionary<string, object> _metadata;

        /// <summary>
        /// Each entry becomes its own line: the escaped key, a separator, the escaped value and a
        /// trailing separator. A null or empty dictionary adds nothing.
        /// </summary>
        private void AppendDocumentHeader(StringBuilder sb, IDictionary<string, object> metadataItems)
        {
            if (metadataItems != null && metadataItems.Count > 0)
            {
                foreach (var item in metadataItems)
                {
                    sb.Append(MakeValueCsvFriendly(item.Key)).Append(COMMA);
                    sb.Append(MakeValueCsvFriendly(item.Value != null ? item.Value.ToString() : null)).Append(COMMA);
                    sb.AppendLine();
                }
            }
        }

        /// <summary>
        /// Null values and SQL nullable types whose IsNull is set both become an empty cell.
        /// </summary>
        string MakeValueCsvFriendly(object value)
        {
            if (value == null) return "";
            if (value is INullable)
            {
                if (((INullable)value).IsNull)
                    return "";
            }
            if (value is DateTime)
            {
                // A time of day under 1e-05 seconds counts as midnight, so such dates print as
                // date only (yyyy-MM-dd) and all others include the time.
                if (Math.Abs(((DateTime)value).TimeOfDay.TotalSeconds - 0d) < 1e-05)
                {
                    return ((DateTime)value).ToString("yyyy-MM-dd");
                }
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            }
            string output = value.ToString();
            // Quoting checks the configured separator, double quotes and embedded line breaks.
            if (output.Contains(COMMA) || output.Contains("\"") || output.Contains("\n") || output.Contains("\r"))
            {
                // Embedded quotes are doubled inside the wrapping quotes, so a"b becomes "a""b".
                output = '"' + output.Replace("\"", "\"\"") + '"';
            }
            return output;
        }
        /// <summary>
        /// The objects must not be null, and the separator must not be null or empty; either case
        /// throws InvalidDataException. The metadata may be null.
        /// </summary>
        public CsvExporter(IEnumerable<T> objects, IDictionary<string, object> metaData, string seperator)
        {
            if (objects == null || string.IsNullOrEmpty(seperator))
            {
                throw new InvalidDataException();
            }
            COMMA = seperator;
            _objects = objects;
            _metadata = metaData;
        }

        public string Export()
        {
            return Export(true);
        }

        public string Export(bool includeHeaderLine)
        {
            StringBuilder sb = new StringBuilder();
            AppendDocumentHeader(sb, _metadata);

            // The same property list drives both the header and every row, which keeps the columns
            // aligned.
            IList<PropertyInfo> properties = typeof(T).GetProperties();
            if (includeHeaderLine)
            {
                foreach (PropertyInfo objProperty in properties)
                {
                    var display = objProperty.GetCustomAttribute<DisplayNameAttribute>(false);
                    var propName = display?.DisplayName;                    
                    sb.Append(!string.IsNullOrEmpty(propName) ? propName : objProperty.Name).Append(COMMA);
                }
                // Drops the separator appended after the last column before ending the line.
                sb.Remove(sb.Length - 1, 1).AppendLine();
            }
                               
            foreach (T obj in _objects)
            {
                foreach (PropertyInfo objProperty in properties)
                {
                    // Passing null index arguments reads each property as a plain, non-indexed
                    // property.
                    sb.Append(MakeValueCsvFriendly(objProperty.GetValue(obj, null))).Append(COMMA);
                }
                sb.Remove(sb.Length - 1, 1).AppendLine();
            }
            return sb.ToString();
        }

        public void ExportToFile(string path, bool isAppend, bool includeHeader)
        {
            // An append to an existing file writes neither the header nor the metadata rows again,
            // so both appear only once, at the top.
            if (File.Exists(path) && isAppend)
            {
                // A second exporter with null metadata and Export(false) yields data rows only.
                // Encoding.Unicode.GetBytes writes UTF-16 without a byte-order mark.
                AppendAllBytes(path, Encoding.Unicode.GetBytes(new CsvExporter<T>(_objects, null, COMMA).Export(false)));
            }
            else
            {
                File.WriteAllBytes(path, Encoding.Unicode.GetBytes(Export(includeHeader)));
            }
        }
        private static void AppendAllBytes(string path, byte[] bytes)
        {
            // FileMode.Append creates the file if it is missing and writes at its end.
            using (FileStream stream = new FileStream(path, FileMode.Append))
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
