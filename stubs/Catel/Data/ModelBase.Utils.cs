// Stand-in for Catel's model persistence (not served): a model saved as XML and loaded back,
// its public read/write properties kept, those marked [ExcludeFromSerialization] left out.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Catel.Data
{
    public enum SerializationMode
    {
        Binary,
        Xml
    }

    public abstract partial class ModelBase
    {
        public void SaveAsXml(Stream stream)
        {
            CreateXmlSerializer(GetType()).Serialize(stream, this);
        }

        public static T Load<T>(Stream stream, SerializationMode mode) where T : class
        {
            // Binary mode throws in this stub, while Catel can also load a model saved in binary.
            if (mode != SerializationMode.Xml)
            {
                throw new NotSupportedException("Only XML serialization is supported");
            }
            return (T)CreateXmlSerializer(typeof(T)).Deserialize(stream);
        }

        private static XmlSerializer CreateXmlSerializer(Type type)
        {
            var overrides = new XmlAttributeOverrides();
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetCustomAttributes(true).Any(a => a.GetType().Name == "ExcludeFromSerializationAttribute"))
                {
                    overrides.Add(property.DeclaringType, property.Name, new XmlAttributes { XmlIgnore = true });
                }
            }
            return new XmlSerializer(type, overrides);
        }
    }
}
