/*
 * Data contracts for small request bodies. DataMember on internal fields makes
 * DataContractSerializer include them even though they are not public, and each field name is used
 * as the key.
 */
using System.Runtime.Serialization;

namespace BriviFen.Models.Response
{
    [DataContract]
    internal class JsonBootImmediate
    {
        [DataMember] internal string boot_immediate;
    }


    [DataContract]
    internal class JsonEnableRadio
    {
        [DataMember]
        internal string radio;
        [DataMember]
        internal string state;
    }

    [DataContract]
    internal class JsonCameraSetting
    {
        [DataMember]
        internal string setting;
        [DataMember]
        internal string value;
        [DataMember]
        internal string type;
    }

    [DataContract]
    internal class JsonCameraMode
    {
        [DataMember]
        internal string mode;
    }

    [DataContract]
    internal class JsonWriteRequest
    {
        /// <summary>
        /// Unsigned, so negative addresses or values cannot be expressed.
        /// </summary>
        [DataMember]
        internal uint address;
        [DataMember]
        internal uint value;
    }
}
