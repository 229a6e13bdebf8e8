/*
 * Holds the folder names and file-name parts that GetLocalLogFilePath combines into a per-user log
 * path under roaming AppData.
 */
namespace ZenmeRex.Logger
{
    public static class LoggerConstants
    {
        public const string APP_DATA = "AppData";
        public const string ROAMING = "Roaming";
        /// <summary>
        /// Parent folder under roaming AppData, with ZENMEREX_FOLDER and then LOGS nested beneath
        /// it.
        /// </summary>
        public const string SELMETRA_FOLDER = "Northbeam";
        public const string LOGS = "logs";
        public const string TEMP = "temp";
        public const string PATCHSERVICE = "PatchService";
        public const string SERVICE = "Service";
        public const string LOG = "Log";
        public const string UNDER_SCORE = "_";
        public const string DDMMYY = "ddmmyyyy";
        public const string USERS = "Users";
        public const string ZENMEREX_FOLDER = "Northbeam Hub";
        public const string C = @"C:\";

        /// <summary>
        /// Subfolder for FcService logs, whose file names also get the BGAPP suffix.
        /// </summary>
        public const string ZENMEREX_BACKGROUND_APPLICATION = "Northbeam Hub Background Application";
        public const string BGAPP = "bgapp";
        public const string XML = ".xml";
        public const string JSON = ".json";

    }
}
