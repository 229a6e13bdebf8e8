/*
 * Wraps a log4net logger behind one shared instance that callers reach through the Logger
 * property. Its constructor configures log4net from "log4net.config" resolved against the current
 * directory, and it watches that file for changes. Each Log method forwards directly to the
 * matching log4net level. SetLogPath then reconfigures from the config beside the executing
 * assembly. It points the root logger's rolling file appender at a size-rolled UTF-8 file under
 * the roaming app data of the user that WMI reports. It also adds a memory appender once.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Repository.Hierarchy;
using System;
using System.IO;
using System.Management;
using System.Reflection;
using System.Text;

namespace BriviFen.Logger
{
    public sealed class SelmetraLogger : ISelmetraLogger
    {
        private static String _name = "FENLAZA";
        /// <summary>
        /// Declared after _name because the _log4net field initializer reads _name while this
        /// instance is being built during static initialisation.
        /// </summary>
        private static readonly ISelmetraLogger instance = new SelmetraLogger();
        private void SetLog4NetForWindowsService()
        {
            // Uses an absolute path next to the assembly, so the file is found even when the
            // current directory is elsewhere, unlike the relative path in the constructor.
            XmlConfigurator.ConfigureAndWatch(new FileInfo(GetLog4NetConfigPath()));
            // Replaces the logger with one named after this class's full type name.
            _log4net = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }

        private string GetLog4NetConfigPath()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "log4net.config");
        }

        private ILog _log4net = LogManager.GetLogger(_name);

        private SelmetraLogger()
        {
            // The relative path is resolved against the process's current directory at
            // construction time.
            XmlConfigurator.ConfigureAndWatch(new FileInfo("log4net.config"));

            _log4net = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }

        /// <summary>
        /// The only way to get an instance, since the constructor is private.
        /// </summary>
        public static ISelmetraLogger Logger => instance;

        public void LogDebug(string message)
        {
            _log4net.Debug(message);
        }

        public void LogException(string message, Exception exception)
        {
            _log4net.Error(message, exception);
        }

        public void LogFatalException(string message, Exception exception)
        {
            _log4net.Fatal(message, exception);
        }

        public void LogWarning(string message)
        {
            _log4net.Warn(message);
        }

        public void LogWarning(string message, Exception exception)
        {
            _log4net.Warn(message, exception);
        }

        /// <summary>
        /// Reconfigures from the assembly-folder config, then points "SelmetraLoggerAppender" at a
        /// per-user file; the appender must be a RollingFileAppender on the root logger or nothing
        /// changes.
        /// </summary>
        public void SetLogPath()
        {
            try
            {
                SetLog4NetForWindowsService();
                var result = LogManager.GetRepository() as Hierarchy;
                // A direct cast: a missing appender gives null and skips the block, while an
                // appender of another type throws and is handled by the catch.
                var roller = (RollingFileAppender)result.Root.GetAppender("SelmetraLoggerAppender");
                if (roller != null)
                {


                    // The name is per user and per day, so a new day's first call starts a new
                    // file.
                    roller.File = GetLocalLogFilePath();
                    roller.Encoding = Encoding.UTF8;
                    roller.MaximumFileSize = "1MB";
                    roller.AppendToFile = true;
                    // Rolls at 1MB; -1 backups means no limit on rolled files, and a positive
                    // CountDirection gives new backups higher numbers instead of renaming older
                    // ones.
                    roller.RollingStyle = RollingFileAppender.RollingMode.Size;
                    roller.MaxSizeRollBackups = -1;
                    roller.CountDirection = 1;
                    // Opens the file only for each write, so other processes can open it in
                    // between.
                    roller.LockingModel = new FileAppender.MinimalLock();
                    // Required for the changed File and rolling settings to take effect.
                    roller.ActivateOptions();
                    result.Root.AddAppender(roller);

                    // The name check keeps repeated SetLogPath calls from stacking memory
                    // appenders; with threshold Off it stores no events.
                    if (result.Root.GetAppender("SelmetraMemoryAppender") == null)
                    {
                        var memory = new MemoryAppender { Name = "SelmetraMemoryAppender", Threshold = Level.Off };
                        memory.ActivateOptions();
                        result.Root.AddAppender(memory);
                    }
                    result.Configured = true;


                }
            }
            catch (Exception ex)
            {
                // Failures are logged through the same logger rather than thrown to the caller.
                Logger.LogException("SetLogPath:", ex);
            }

        }

        private string GetWindowsUserAccountName()
        {
            string strMachine = string.Empty;
            var theScope = new ManagementScope(@"\\.\root\cimv2");
            var theQuery = new ObjectQuery("select * from win32_computersystem");
            var searcher = new ManagementObjectSearcher(theScope, theQuery);

            // Each returned row overwrites the previous one, so the last row's username wins; a
            // null username leaves null.
            foreach (ManagementObject theModem in searcher?.Get())
            {
                strMachine = theModem["username"]?.ToString();
            }
            // Strips a domain prefix: "DOMAIN\alice" gives IndexOf 6, substring from 7, so
            // "alice"; with no backslash IndexOf is -1 and the whole name is kept.
            strMachine = strMachine?.Substring(strMachine.IndexOf("\\") + 1);
            Logger.LogDebug($"[ReturnWindowsUserAccountName]UserName Fetched:" + strMachine);
            return strMachine;

        }

        private string GetLocalLogFilePath()
        {
            string windowsUserAccountName = GetWindowsUserAccountName();
            // When no user name is known, falls back to the current process account's roaming
            // folder; otherwise builds the path under C:\Users directly.
            String winUserAppDataPath = windowsUserAccountName == null
                ? Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                : Path.Combine("C:\\", "Users", windowsUserAccountName, "AppData", "Roaming");
            String appDirPath = Path.Combine(winUserAppDataPath, "ExampleVendor", "ExampleApp", "logs", "Service");
            // The name has no extension, for example "Log_alice_" followed by the day, month and
            // four-digit year with no separators; a null user gives "Log__".
            String logFileName = "Log_" + windowsUserAccountName + "_" + DateTime.Now.ToString("ddMMyyyy");
            return Path.Combine(appDirPath, logFileName);
        }
    }
}
