/*
 * Offers one shared instance, through the private constructor and static Instance, for posting
 * form data over HTTP and for testing whether a real network interface has carried traffic.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using ZenmeRex.Logger;

namespace ZenmeRex.Utils;
public class NetworkUtilsInstance : Interface.INetworkUtilsInstance
{
	public static NetworkUtilsInstance Instance { get; } = new NetworkUtilsInstance();

	private NetworkUtilsInstance()
	{
	}

	/// <summary>
	/// The body is prefix, postData and suffix joined and sent as UTF-8 form data; the response
	/// body is read fully and returned, and any request error propagates to the caller.
	/// </summary>
	public string HttpPostRequest(string link, string postData, string prefix = "", string suffix = "")
	{
		WebRequest webRequest = WebRequest.Create(link);
		webRequest.Method = "POST";
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(prefix + postData + suffix);
		webRequest.ContentType = "application/x-www-form-urlencoded";
		Stream requestStream = webRequest.GetRequestStream();
		requestStream.Write(bytes, 0, bytes.Length);
		requestStream.Close();
		WebResponse response = webRequest.GetResponse();
		StreamReader streamReader = new StreamReader(response.GetResponseStream());
		string result = streamReader.ReadToEnd();
		streamReader.Close();
		response.Close();
		return result;
	}

	public bool IsAvailableNetworkActive()
	{
		try
		{
			if (NetworkInterface.GetIsNetworkAvailable())
			{
				// True only when some interface is up, is neither tunnel nor loopback, and has
				// both sent and received bytes; errors are logged and give false, as does no
				// network being available.
				return (from face in NetworkInterface.GetAllNetworkInterfaces()
					where face.OperationalStatus == OperationalStatus.Up
					where face.NetworkInterfaceType != NetworkInterfaceType.Tunnel && face.NetworkInterfaceType != NetworkInterfaceType.Loopback
					select face into face
					select face.GetIPv4Statistics()).Any((IPv4InterfaceStatistics statistics) => statistics.BytesReceived > 0 && statistics.BytesSent > 0);
			}
		}
		catch (Exception e)
		{
			ZenmeRexLogger.Logger.LogException("IsAvailableNetworkActive", e);
		}
		return false;
	}
}
