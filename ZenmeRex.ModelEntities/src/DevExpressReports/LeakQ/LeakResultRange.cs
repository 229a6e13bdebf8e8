/*
 * Three range outcomes for a leak result, each serialized by EnumMember text equal to its name.
 */
using System.Runtime.Serialization;

namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    public enum LeakResultRange
    {
        [EnumMember(Value = "SmallerOrEqual")]
        SmallerOrEqual = 0,

        [EnumMember(Value = "InRange")]
        InRange = 1,

        [EnumMember(Value = "GreaterOrEqual")]
        GreaterOrEqual = 2,
    }
}
