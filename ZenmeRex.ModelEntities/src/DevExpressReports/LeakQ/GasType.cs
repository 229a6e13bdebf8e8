/*
 * Gas types, each tagged with a ResourceValue key equal to its member name, with values 0 to 6.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    public enum GasType
    {
        [ResourceValue("AIR")]
        AIR = 0,

        [ResourceValue("ARGON")]
        ARGON = 1,

        [ResourceValue("HELIUM")]
        HELIUM = 2,

        [ResourceValue("NITROGEN")]
        NITROGEN = 3,

        [ResourceValue("HYDROGEN")]
        HYDROGEN = 4,

        [ResourceValue("NATURALGAS")]
        NATURALGAS = 5,

        [ResourceValue("OTHERGASTYPE")]
        OTHERGASTYPE = 6
    }
}
