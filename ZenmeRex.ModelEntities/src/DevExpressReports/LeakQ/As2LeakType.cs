/*
 * Leak types whose EnumMember values give their serialized text. Several members share one number,
 * so more than one text maps to the same value.
 */
using System.Runtime.Serialization;

namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    public enum As2LeakType
    {
        // ReSharper disable once InconsistentNaming
        [EnumMember(Value = "OtherLeakType")]
        Other = 0,

        // ReSharper disable once InconsistentNaming
        [EnumMember(Value = "Quick Connect")]
        QuickConnect = 1,

        /// <summary>
        /// Obsolete alias with the same value 1 as QuickConnect but different serialized text.
        /// </summary>
        [EnumMember(Value = "QuickConnectLeaks")]
        [System.Obsolete]
        // ReSharper disable once InconsistentNaming
        QuickConnectLeaks = 1,

        [EnumMember(Value = "Threaded Coupling")]
        ThreadedCoupling = 2,

        /// <summary>
        /// Obsolete alias sharing value 2 with ThreadedCoupling.
        /// </summary>
        [EnumMember(Value = "ThreadedCap")]
        [System.Obsolete]
        // ReSharper disable once InconsistentNaming
        ThreadedCap = 2,

        [EnumMember(Value = "Hose")]
        Hose = 3,

        /// <summary>
        /// Obsolete alias sharing value 3 with Hose.
        /// </summary>
        [EnumMember(Value = "RubberHose_Hole")]
        [System.Obsolete]
        // ReSharper disable once InconsistentNaming
        HoleInHose = 3,

        [EnumMember(Value = "Open End")]
        OpenEnd = 4,

        /// <summary>
        /// Shares value 4 with OpenEnd but is not marked obsolete.
        /// </summary>
        [EnumMember(Value = "OpenEnd")]
        OpenEnd2 = 4,

        [EnumMember(Value = "Automatic")]
        Automatic = 5,

        /// <summary>
        /// The only member with no EnumMember attribute.
        /// </summary>
        Custom = 6
    }
}
