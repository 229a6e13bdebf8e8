using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace Selmetra.Thermography.IRAccess.Utilities
{
	/// <summary>
	/// StringUtilities is a collection of static methods useful for converting and
	/// manipulating strings.
	/// </summary>
	public class StringUtilities
	{
		#region static utility methods
		/// <summary>
		/// Convert a fixed-length buffer of unsigned integers into a CLR string
		/// </summary>
		/// <param name="src">uint16[] buffer</param>
		/// <returns>string</returns>
		public static string FixedBufferToString(ushort[] src)
		{
			StringBuilder buff = new StringBuilder();
			for (int n = 0; n < src.Length; n++)
			{
				if (src[n] != 0)
				{
					buff.Append((char)src[n]);
				}
			}

			return buff.ToString();
		}

		/// <summary>
		/// Parse the Thermal Size and Encoding data from the filename
		/// </summary>
		public static bool ParseSizeEncodingFilename(string s, out Size result)
		{
			try
			{
				string val = string.Empty;
				int w, h;
				string width = string.Empty;
				string height = string.Empty;

				width = s.Substring(0, 4);
				height = s.Substring(4, 4);

				w = int.Parse(width, NumberStyles.HexNumber);
				h = int.Parse(height, NumberStyles.HexNumber);
				result = new Size(w, h);
				return true;
			}
			catch (Exception) { }
			result = new Size(-1, -1);
			return false;
		}

		/// <summary>
		/// Encode the size and encoding data into the low-level filename
		/// </summary>
		public static string EncodingSizeIntoFilename(Size sz, string extensionWithPeriod)
		{
			try
			{
				return sz.Width.ToString("X4") + sz.Height.ToString("X4") + extensionWithPeriod;
			}
			catch (Exception) { }
			return string.Empty;
		}

		/// <summary>
		/// Convert a byte[] buffer, as string, into a CLR string
		/// </summary>
		/// <param name="value">string</param>
		/// <returns></returns>
		public static string FWCSStringToCLRString(Byte[] value)
		{
			// Convert the buffer to a string
			string strVal = System.Text.UTF8Encoding.UTF8.GetString(value);

			// trim off anything after an (illegal) embedded zero
			for (int i = 0; i < strVal.Length; i++)
			{
				if (strVal[i] == 0)
				{
					strVal = strVal.Substring(0, i);
					break;
				}
			}
			return strVal;
		}

		/// <summary>
		/// Quote the string using JSON escape rules
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static string JsonEnquote(string s)
		{
			if (s == null || s.Length == 0)
			{
				return "\"\"";
			}

			char c;
			int i;
			int len = s.Length;
			StringBuilder sb = new StringBuilder(len + 4);
			sb.Append('"');

			for (i = 0; i < len; i += 1)
			{
				c = s[i];
				if ((c == '\\') || (c == '"'))
				{
					sb.Append('\\');
					sb.Append(c);
				}
				else if (c == '\b')
					sb.Append("\\b");
				else if (c == '\t')
					sb.Append("\\t");
				else if (c == '\n')
					sb.Append("\\n");
				else if (c == '\f')
					sb.Append("\\f");
				else if (c == '\r')
					sb.Append("\\r");
				else
				{
					if (c < ' ')
					{
						string t = "000" + ((int)c).ToString("X");
						sb.Append("\\u" + t.Substring(t.Length - 4));
					}
					else
					{
						sb.Append(c);
					}
				}
			}
			sb.Append('"');
			return sb.ToString();
		}

		/// <summary>
		/// Trim the quotation marks from the string using JSON escape-sequence rules
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static string JsonDequote(string s)
		{
			if (s == null || s.Length == 0)
			{
				return string.Empty;
			}

			char c, d;
			int i;
			if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
			{
				s = s.Substring(1, s.Length - 2);
			}
			int len = s.Length;
			StringBuilder sb = new StringBuilder(len + 4);

			for (i = 0; i < len; i += 1)
			{
				c = s[i];
				d = (i + 1 < len) ? s[i + 1] : '\0';
				if (c == '\\')
				{
					if (d == 'b' || d == 't' || d == 'n' || d == 'f' || d == 'r')
					{
						sb.Append(d == 'b' ? '\b' : d == 't' ? '\t' : d == 'n' ? '\n' : d == 'f' ? '\f' : '\r');
						i++;
					}
					else if (d == 'u')
					{
						StringBuilder buff = new StringBuilder();
						i += 2;
						for (int n = 0; n < 4; n++)
						{
							buff.Append(s[i]);
							i++;
						}

						int hex = Int32.Parse(buff.ToString(), NumberStyles.HexNumber);
						sb.Append((char)hex);
						i--;
					}
					else if (i + 1 < len)
					{
						sb.Append(d);
						i++;
					}
					else
					{
						sb.Append(c);
					}
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Finds the provided set of regular expressions in a single string
		/// </summary>
		/// <param name="stringList"></param>
		/// <param name="pattern"></param>
		/// <returns></returns>
		public static bool StringMatchesRegularExpression(string[] stringList, string pattern)
		{
			bool found = false;

			foreach (string s in stringList)
			{
				if (StringMatchesRegularExpression(s, pattern))
				{
					found = true;
					break;
				}
			}

			return found;
		}

		/// <summary>
		/// Finds a certain regular expression in multiple strings
		/// </summary>
		/// <param name="s"></param>
		/// <param name="patternList"></param>
		/// <returns></returns>
		public static bool StringMatchesRegularExpression(string s, params string[] patternList)
		{
			bool found = false;

			foreach (string pattern in patternList)
			{
				if (StringMatchesRegularExpression(s, pattern))
				{
					found = true;
					break;
				}
			}

			return found;
		}

		/// <summary>
		/// Finds a certain regular expression in a single string
		/// </summary>
		/// <param name="s"></param>
		/// <param name="pattern"></param>
		/// <returns></returns>
		public static bool StringMatchesRegularExpression(string s, string pattern)
		{
			bool found = false;
			Regex r = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

			if (r.Match(s).Success)
			{
				found = true;
			}
			
			return found;
		}

		/// <summary>
		/// Returns a copy of the specified string array, excluding the specified number of header strings
		/// </summary>
		/// <param name="stringList"></param>
		/// <param name="newFirstIndex"></param>
		/// <returns></returns>
		public static string[] Slice(string[] stringList, int newFirstIndex)
		{
			string[] newList = new string[stringList.Length - newFirstIndex];

			int newIndex = 0;
			for (int oldIndex = newFirstIndex; oldIndex < stringList.Length; oldIndex++)
			{
				newList[newIndex++] = stringList[oldIndex];
			}

			return newList;
		}

		/// <summary>
		/// Gets the string value (if any) of a field inside a named block of a JSON document.
		/// An empty string is returned if the block or the field is not found.
		/// </summary>
		/// <param name="originalJson"></param>
		/// <param name="blockName"></param>
		/// <param name="fieldName"></param>
		/// <returns></returns>
		public static string GetJsonStringValue(string originalJson, string blockName, string fieldName)
		{
            string result = String.Empty;
            if (!String.IsNullOrEmpty(originalJson))
            {
                var dict = JsonConvert.DeserializeObject<Dictionary<string, object>>(originalJson);
                object block = null;
                if (dict.TryGetValue(blockName, out block))
                {
                    string dictString = block.ToString();
                    var fields = JsonConvert.DeserializeObject<Dictionary<string, string>>(dictString);
                    if (fields.TryGetValue(fieldName, out dictString))
                    {
                        result = dictString;
                    }
                }
            }
            return result;
		}

	    public static string FormatIPAddress(uint value)
	    {
		    StringBuilder buff = new StringBuilder();
		    buff.Append(((value & 0xFF000000) >> 24).ToString("D3") + ".");
		    buff.Append(((value & 0x00FF0000) >> 16).ToString("D3") + ".");
		    buff.Append(((value & 0x0000FF00) >> 8).ToString("D3") + ".");
		    buff.Append(((value & 0x000000FF)).ToString("D3"));
		    return buff.ToString();
	    }
		#endregion
	}
}
