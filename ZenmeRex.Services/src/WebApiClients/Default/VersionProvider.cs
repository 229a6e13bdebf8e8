/*
 * Exposes the file version of ZenmeRex.exe through a single static instance, whose private
 * constructor performs the only read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ZenmeRex.Logger;


namespace ZenmeRex.Services.WebApiClients.Default
{

    /// <summary>
    /// Reads the file version of ZenmeRex.exe once, when the singleton is created, and then serves
    /// that cached value.
    /// </summary>
    public class VersionProvider : IVersionProvider
    {
        /// <summary>
        /// The static initializer runs the private constructor once, so PrepareVersionInfo is
        /// called a single time per process.
        /// </summary>
        public static IVersionProvider Instance { get; } = new VersionProvider();

        private string _version = null;

        private void PrepareVersionInfo()
        {
            try
            {
                // ZenmeRex.exe is looked up next to the executing assembly, not in the current
                // working directory.
                String filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"ZenmeRex.exe");

                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(filePath);

                _version = fvi.FileVersion;
            }
            catch (Exception ex)
            {
                // Any failure in locating or reading the file leaves the version as "1" and logs
                // the exception, so RetrieveVersionInfo never throws.
                this._version = "1";

                ZenmeRexLogger.Logger.LogException("PrepareVersionInfo ",ex);
            }
        }

        private VersionProvider()
        {
            PrepareVersionInfo();
        }

        public string RetrieveVersionInfo()
        {
            return this._version;
        }

    }


}
