/*
 * Shapes for XML serialization. dict groups range, state, function, decimal places, unit, sign and
 * magnitude. Each of those is wrapped in a small type that writes its value as element text and
 * adds a type attribute of real, integer or boolean. XmlSerializer needs the parameterless
 * constructors.
 */
using System.Xml.Serialization;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Default
{
    public class dict
    {
        public Realtype range;
        public Inttype state;
        public Inttype function;
        public Inttype decimalPlaces;
        public Inttype unit;
        public Booltype isNegative;
        public Inttype magnitude;
    }

    public class Realtype
    {
        [XmlText]
        public double Value;
        [XmlAttribute]
        public string type = "real";

        public Realtype()
        { }

        public Realtype(double value)
        {
            Value = value;
        }
    }

    public class Inttype
    {
        [XmlText]
        public int Value;
        [XmlAttribute]
        public string type = "integer";

        public Inttype()
        { }

        public Inttype(int value)
        {
            Value = value;
        }
    }

    public class Booltype
    {
        [XmlText]

        public string Value;
   
        [XmlAttribute]
        public string type = "boolean";

        public Booltype()
        { }

        public Booltype(bool value)
        {
            // Stores the bool as invariant-culture text, which gives "True" or "False".
            Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
