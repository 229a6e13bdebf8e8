using System;
using ZenmeRex.Language;

namespace ZenmeRex.Utils;
public class ResourceValueAttribute : Attribute
{
	public string Value { get; private set; }

	public ResourceValueAttribute(string value)
	{
		// Resolved once, when the attribute instance is constructed, so later language changes are
		// not reflected.
		Value = LanguageLookup.GetString(value);
	}
}
