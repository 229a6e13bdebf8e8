/*
 * Serializes an object to an XML string with XmlSerializer built for the given type, which must be
 * a type XmlSerializer accepts.
 */
using ZenmeRex.Base.Default;
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace ZenmeRex.ModelEntities.ReportGeneration
{
    public class SerializationHelper
    {
        public SerializationHelper()
        {

        }
        public string SaveAsString(Type type, object data)
        {
            try
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(type);
                using (var writer = new StringWriter())
                {
                    serializer.Serialize(writer, data);
                    return writer.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.ZenmeRexLogger.Logger.LogException("Exception occured in SaveAsString ", ex);
                // Any failure, including an unsupported type, is logged and turned into an empty
                // string, so callers only learn of it through the log.
                return string.Empty;
            }
        }
    }
}
