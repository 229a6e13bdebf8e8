// Stand-in for Catel's logging switch (not served by the registry): whether Catel's own log
// lines are written; this stand-in writes none, so the switch is only kept.
namespace Catel.Logging
{
    public static partial class LogManager
    {
        public static bool IgnoreCatelLogging { get; set; }
    }
}
