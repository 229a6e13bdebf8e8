// Stand-in for Catel's serialization attributes (not served by the registry): markers read by
// ModelBase.SaveAsXml / ModelBase.Load (ModelBase.Utils.cs), which leave excluded members out.
using System;

namespace Catel.Runtime.Serialization
{
    /// <summary>Marks a plain property as part of the serialized model.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public partial class IncludeInSerializationAttribute : Attribute
    {
    }

    /// <summary>Keeps a property out of the serialized model.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public partial class ExcludeFromSerializationAttribute : Attribute
    {
    }
}
