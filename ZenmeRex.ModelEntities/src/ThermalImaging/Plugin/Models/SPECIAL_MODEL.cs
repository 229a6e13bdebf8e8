/*
 * Holds four public string constants, which are compiled into any code that references them.
 */
namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models
{
    public class SPECIAL_MODEL
    {
        public const string TI90 = "ti90";
        public const string TI100 = "ti100";
        public const string WIDE_ANGLE_LENS = "SELVEVO-LENS/WIDE2";
        public const string TI95 = "ti95";
    }
}
