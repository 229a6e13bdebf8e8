/*
 * Logging contract for the ZenmeRexLogger singleton. Messages go wherever log4net.config points
 * until SetLogPath redirects the file appender.
 */
using System;

namespace ZenmeRex.Logger
{
    public interface IZenmeRexLogger
    {
        void LogDebug(string message);
        void LogException(string message, Exception exception);
        void LogFatalException(string message, Exception exception);
        void LogWarning(string message);
        void LogWarning(string message, Exception exception);
        void SetLogPath(FCLogType logType);
    }
}
