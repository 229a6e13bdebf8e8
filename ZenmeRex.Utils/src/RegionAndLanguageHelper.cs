/*
 * Reads the user's country and UI language from Windows through kernel32 calls and returns them as
 * a trimmed two-letter country code and a culture name.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace ZenmeRex.Utils;
public static class RegionAndLanguageHelper
{
	private enum GeoClass
	{
		Nation = 16,
		Region = 14
	}

	/// <summary>
	/// GEO_ISO2 selects the two-letter ISO country code.
	/// </summary>
	private const int GEO_ISO2 = 4;

	[DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
	private static extern int GetUserGeoID(GeoClass geoClass);

	[DllImport("kernel32.dll")]
	private static extern int GetUserDefaultLCID();

	[DllImport("kernel32.dll")]
	private static extern int GetGeoInfo(int geoid, int geoType, StringBuilder lpGeoData, int cchData, int langid);

	[DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
	private static extern ushort GetUserDefaultUILanguage();

	public static string GetMachineCurrentRegion()
	{
		// The country comes from the user's nation-level geo ID, named in the language of the
		// user's default locale; the StringBuilder's default capacity is the buffer size passed.
		int geoid = GetUserGeoID(GeoClass.Nation);
		int langid = GetUserDefaultLCID();
		StringBuilder stringBuilder = new StringBuilder();
		GetGeoInfo(geoid, GEO_ISO2, stringBuilder, stringBuilder.Capacity, langid);
		return stringBuilder.ToString().Trim();
	}

	public static string GetMachineLanguage()
	{
		// The UI language ID becomes a CultureInfo whose name is returned; an ID .NET cannot map
		// throws CultureNotFoundException.
		CultureInfo cultureInfo = new CultureInfo(GetUserDefaultUILanguage());
		return cultureInfo.Name;
	}
}
