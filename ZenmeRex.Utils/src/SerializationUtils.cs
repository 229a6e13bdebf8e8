/*
 * Converts objects to and from XML strings with XmlSerializer or Catel's ModelBase XML support,
 * and loads XmlDocuments with external resolution turned off. The serialize and load helpers catch
 * and log any exception and return an empty string or default(T) instead, so callers must check
 * for those values.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Catel.Data;
using ZenmeRex.Logger;
using Newtonsoft.Json;

namespace ZenmeRex.Utils;
public static class SerializationUtils
{
	public static string Serialize<T>(T item)
	{
		string result = string.Empty;
		try
		{
			using MemoryStream memoryStream = new MemoryStream();
			using XmlWriter writer = XmlWriter.Create(memoryStream, new XmlWriterSettings
			{
				Indent = true,
				Encoding = Encoding.UTF8
			});
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
			xmlSerializer.Serialize(writer, item);
			// The string is decoded from the stream's UTF-8 bytes, matching the encoding the
			// writer was configured with.
			result = Encoding.UTF8.GetString(memoryStream.ToArray());
		}
		catch (Exception e)
		{
			ZenmeRexLogger.Logger.LogException("Serialize", e);
		}
		return result;
	}

	public static T Deserialize<T>(string itemString)
	{
		T result = default(T);
		try
		{
			using MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(itemString));
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
			return (T)xmlSerializer.Deserialize(stream);
		}
		catch (Exception e)
		{
			ZenmeRexLogger.Logger.LogException("Deserialize", e);
		}
		return result;
	}

	public static string SaveModel<T>(T model) where T : ModelBase
	{
		string result = string.Empty;
		try
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				// Catel writes the model into the stream, whose bytes are then read back as UTF-8.
				model.SaveAsXml(memoryStream);
				result = Encoding.UTF8.GetString(memoryStream.ToArray());
			}
		}
		catch (Exception e)
		{
			ZenmeRexLogger.Logger.LogException("SaveModel", e);
		}
		return result;
	}

	public static T LoadModel<T>(string modelString) where T : ModelBase
	{
		T result = default(T);
		try
		{
			using MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(modelString));
			// The string is re-encoded as UTF-8 bytes for Catel to read in XML mode.
			return ModelBase.Load<T>(stream, SerializationMode.Xml);
		}
		catch (Exception e)
		{
			ZenmeRexLogger.Logger.LogException("LoadModel", e);
		}
		return result;
	}

	public static void Load(XmlDocument xmlDocument, Stream inStream)
	{
		// The resolver is cleared before Load so DTDs and external entities are not fetched while
		// parsing.
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(inStream);
	}

	public static XmlDocument LoadXml(string xmlData)
	{
		XmlDocument result = new XmlDocument
	{
		XmlResolver = null
	};
		// Uses the same resolver rule as Load; unlike the helpers above, parse errors here reach
		// the caller.
		result.LoadXml(xmlData);
		return result;
	}
}
