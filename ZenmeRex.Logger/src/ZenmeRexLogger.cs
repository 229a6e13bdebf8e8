/*
 * Provides a process-wide log4net wrapper, reached through the static Logger property, whose
 * private constructor configures log4net from log4net.config in the working directory. SetLogPath
 * then reloads the config from the assembly's folder. It also points the root's rolling file
 * appender at a per-user, per-type JSON file under roaming AppData. The user name comes from WMI,
 * so a service process still writes into the interactive user's profile. The logging methods
 * forward directly to the log4net logger.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Repository.Hierarchy;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Linq;
using System.Management;
using System.Diagnostics;

namespace ZenmeRex.Logger
{
    public sealed class ZenmeRexLogger : IZenmeRexLogger
    {
        //singleton instance creations
        private ILog _log4net = LogManager.GetLogger(_name);
        /// <summary>
        /// Static initializers run in textual order, so _name is set before instance is built. The
        /// constructor then replaces the logger taken from it.
        /// </summary>
        private static string _name = "FENLAZA";
        private static readonly IZenmeRexLogger instance = new ZenmeRexLogger();

        //configures log4net from the config file next to the executing assembly
        private void SetLog4NetForWindowsService()
        {
            // Uses the config that sits beside the assembly instead of the working directory, and
            // watches it so that edits are reapplied.
            XmlConfigurator.ConfigureAndWatch(new FileInfo(GetLog4NetConfigPath()));

            _log4net = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }

        private string GetLog4NetConfigPath()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "log4net.config");
        }

        //private constructor for FENLAZA
        private ZenmeRexLogger()
        {
            // This relative path resolves against the current working directory.
            XmlConfigurator.ConfigureAndWatch(new FileInfo("log4net.config"));
            _log4net = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }

        //get derived object from ZenmeRexLogger interface
        public static IZenmeRexLogger Logger => instance;

        //Start logging methods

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

        //End logging method

        public void SetLogPath(FCLogType logType)
        {
            try
            {
                SetLog4NetForWindowsService();

                var hier = LogManager.GetRepository() as Hierarchy;
                // Throws InvalidCastException, caught below, if this appender is not a
                // RollingFileAppender. A missing appender returns null and is skipped.
                var fileAppender = (RollingFileAppender)hier.Root.GetAppender("SyneNixAppender");
                if (fileAppender != null)
                {
                    // These settings override whatever log4net.config set. The date in the file
                    // name is fixed here, so later days keep writing to the same file until
                    // SetLogPath runs again.
                    fileAppender.File = GetLocalLogFilePath(logType);
                    fileAppender.Encoding = Encoding.UTF8;
                    fileAppender.MaximumFileSize = "1MB";
                    fileAppender.AppendToFile = true;
                    fileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
                    // -1 keeps every size backup. A non-negative count direction gives new backups
                    // rising numbers instead of renaming the older ones.
                    fileAppender.MaxSizeRollBackups = -1;
                    fileAppender.CountDirection = 1;
                    // MinimalLock opens the file only while writing, so several processes can
                    // share it.
                    fileAppender.LockingModel = new FileAppender.MinimalLock();
                    // Required for the property changes above to take effect.
                    fileAppender.ActivateOptions();
                    hier.Root.AddAppender(fileAppender);

                    MemoryAppender memAppnder = new MemoryAppender();
                    // Threshold Off means this appender records no events.
                    memAppnder.Threshold = Level.Off;
                    memAppnder.ActivateOptions();
                    hier.Root.AddAppender(memAppnder);

                    hier.Configured = true;
                }

            }
            catch (Exception ex)
            {
                // The failure goes to whichever appenders are configured at that moment.
                Logger.LogException(nameof(SetLogPath) + ":", ex);
            }
        }

        public static string GetWindowsUserAccountName()
        {
            string userName = string.Empty;
            // Win32_ComputerSystem's UserName is the interactively logged-on user, in the form
            // DOMAIN\name, not the process's own account.
            ManagementScope managementObj = new ManagementScope(@"\\.\root\cimv2");
            ObjectQuery objQuery = new ObjectQuery("select * from win32_computersystem");
            ManagementObjectSearcher managementObjSearch = new ManagementObjectSearcher(managementObj, objQuery); //use for checking username
            foreach (ManagementObject managementObjitem in managementObjSearch.Get())
            {
                // The last row wins. A missing UserName leaves userName null, and no rows at all
                // leave it empty.
                userName = managementObjitem["username"]?.ToString();
            }

            // Strips the domain part. In "DOMAIN\name" the backslash is at index 6, so
            // Substring(7) gives "name". Without a backslash, IndexOf returns -1 and the whole
            // string is kept.
            userName = userName?.Substring(userName.IndexOf(@"\", StringComparison.InvariantCulture) + 1);
            Logger.LogDebug("[ReturnWindowsUserAccountName]UserName Fetched:" + userName);
            return userName;
        }

        private string GetLocalLogFilePath(FCLogType logType)
        {
            string strAppDir = string.Empty;
            string currentUserName = GetWindowsUserAccountName();
            var pathRoot = Path.GetPathRoot(Environment.SystemDirectory);

            //C:\Users
            var strUsersFolder = Path.Combine(pathRoot, LoggerConstants.USERS);

            //C:\Users\<user>\AppData\Roaming
            var strUserRoamingAppDataDir = currentUserName == null
                ? Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                : Path.Combine(strUsersFolder, currentUserName, LoggerConstants.APP_DATA, LoggerConstants.ROAMING);

            // A null user falls back to this process's own roaming AppData above and leaves the
            // name segment empty. Otherwise the name is Log_name_ followed by the day, month and
            // year as eight digits, with .json appended next.
            var strLogFileName = $"{LoggerConstants.LOG}_{currentUserName}_{DateTime.Now:ddMMyyyy}";
            var strLogFileFullName = strLogFileName + LoggerConstants.JSON;

            // Yields <roaming>\SELMETRA_FOLDER\ZENMEREX_FOLDER\logs, the base folder for every log
            // type.
            var strZenmeRexFolderPath = Path.Combine(strUserRoamingAppDataDir, LoggerConstants.SELMETRA_FOLDER, LoggerConstants.ZENMEREX_FOLDER, LoggerConstants.LOGS);
            // FCApp writes straight into the logs folder, where the crash report collects it.
            switch (logType)
            {
                case FCLogType.FCApp:
                    strAppDir = strZenmeRexFolderPath;
                    break;
                case FCLogType.FCPatchService:
                    strAppDir = Path.Combine(strZenmeRexFolderPath, LoggerConstants.PATCHSERVICE);
                    break;
                case FCLogType.FCSyncService:
                    strAppDir = Path.Combine(strZenmeRexFolderPath, LoggerConstants.SERVICE);
                    break;
                case FCLogType.FcService:
                    strAppDir = Path.Combine(strZenmeRexFolderPath, LoggerConstants.ZENMEREX_BACKGROUND_APPLICATION);
                    // Only the background application gets a different name, for example
                    // Log_name_<ddMMyyyy>_bgapp.json.
                    strLogFileFullName = $"{strLogFileName}_{LoggerConstants.BGAPP}{LoggerConstants.JSON}";
                    break;
            }

            // A value outside the four cases leaves strAppDir empty, so only the bare file name
            // comes back, relative to the working directory.
            return Path.Combine(strAppDir, strLogFileFullName);
        }

    }
}
