using System;
using System.Management;
using ZenmeRex.Logger;

namespace ZenmeRex.Utils;
/// <summary>
/// Unix times here are milliseconds since 1970-01-01 UTC, as the cloud service sends them.
/// </summary>
public static class ApplicationUtils
{
	private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Gives a UTC time, e.g. 0 gives 1970-01-01 00:00 UTC.
	/// </summary>
	public static DateTime ConvertFromUnixTime(this long unixTime)
	{
		return UnixEpoch.AddMilliseconds(unixTime);
	}

	/// <summary>
	/// A local or unspecified time is first taken to UTC.
	/// </summary>
	public static long ConvertToUnixUniversalTime(this DateTime dateTime)
	{
		return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
	}

	/// <summary>
	/// The operating system's caption from WMI; where WMI cannot be asked, the OS version string.
	/// </summary>
	public static string GetOperatingSystemName()
	{
		string name = QueryWmi("select Caption from Win32_OperatingSystem", "Caption")?.ToString();
		return string.IsNullOrEmpty(name) ? Environment.OSVersion.VersionString : name;
	}

	/// <summary>
	/// Total physical memory in bytes, or 0 when WMI cannot be asked.
	/// </summary>
	public static ulong GetTotalRAM()
	{
		return Convert.ToUInt64(QueryWmi("select TotalPhysicalMemory from Win32_ComputerSystem", "TotalPhysicalMemory") ?? 0UL);
	}

	private static object QueryWmi(string query, string property)
	{
		object value = null;
		try
		{
			using ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
			foreach (ManagementObject managementObject in searcher.Get())
			{
				value = managementObject[property];
			}
		}
		catch (Exception e)
		{
			ZenmeRexLogger.Logger.LogException("QueryWmi", e);
		}
		return value;
	}
}
