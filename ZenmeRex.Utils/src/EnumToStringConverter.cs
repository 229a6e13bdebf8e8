/*
 * Converts enum members to and from the Value text of their EnumMemberAttribute, looking the
 * attribute up by reflection on each member's field; the two methods are inverses only when every
 * member carries one.
 */
using System;
using System.Linq;

namespace ZenmeRex.Utils
{
    /// <summary>
    /// Enum
    /// </summary>
    public static class EnumToStringConverter
    {
        /// <summary>
        /// Convert enum to string
        /// </summary>
        public static string ToEnumString<T>(T type)
        {
            var enumType = typeof(T);
            var name = Enum.GetName(enumType, type);
            // Single throws unless the member has exactly one EnumMemberAttribute.
            var enumMemberAttribute = ((System.Runtime.Serialization.EnumMemberAttribute[])enumType.GetField(name).GetCustomAttributes(typeof(System.Runtime.Serialization.EnumMemberAttribute), true)).Single();
            return enumMemberAttribute.Value;
        }

        /// <summary>
        /// Convert string to enum
        /// </summary>
        public static T ToEnum<T>(string str)
        {
            var enumType = typeof(T);
            foreach (var name in Enum.GetNames(enumType))
            {
                // Every member checked before a match must carry exactly one attribute, or Single
                // throws.
                var enumMemberAttribute = ((System.Runtime.Serialization.EnumMemberAttribute[])enumType.GetField(name).GetCustomAttributes(typeof(System.Runtime.Serialization.EnumMemberAttribute), true)).Single();
                if (enumMemberAttribute.Value == str)
                {
                    return (T)Enum.Parse(enumType, name);
                }
            }

            // No match yields default(T), the value zero, not an error.
            return default(T);
        }
    }
}
