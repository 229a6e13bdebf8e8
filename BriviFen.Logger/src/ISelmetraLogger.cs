/*
 * Declares the logging calls callers use: debug, warning, error and fatal entries, some with an
 * exception, plus one that redirects output.
 */
using System;

namespace BriviFen.Logger
{
    public interface ISelmetraLogger
    {
        void LogDebug(string message);
        void LogException(string message, Exception exception);
        void LogFatalException(string message, Exception exception);
        void LogWarning(string message);
        void LogWarning(string message, Exception exception);
        void SetLogPath();
    }
}
