/*
 * Lists the processes holding a file open by asking the Windows Restart Manager. WhoIsLocking
 * opens a session, registers the one path, and asks for the list twice: first for its size, then
 * for the entries. It then turns each process id into a Process. The structs and imports mirror
 * the native layouts. Every failure before the loop returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ThermalImaging.Plugin.Model
{
    /// <summary>
    /// Finds the processes holding a file open, through the Windows Restart Manager. Where that is
    /// not available (other systems) no process is reported.
    /// </summary>
    public static class FileLockUtil
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct RM_UNIQUE_PROCESS
        {
            public int dwProcessId;
            public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
        }

        /// <summary>
        /// Field order, the fixed string lengths and the 4-byte BOOL must match the native record,
        /// or the entries RmGetList fills are read at wrong offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct RM_PROCESS_INFO
        {
            public RM_UNIQUE_PROCESS Process;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string strAppName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strServiceShortName;
            public int ApplicationType;
            public uint AppStatus;
            public uint TSSessionId;
            [MarshalAs(UnmanagedType.Bool)] public bool bRestartable;
        }

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmEndSession(uint pSessionHandle);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmRegisterResources(uint pSessionHandle, uint nFiles, string[] rgsFilenames, uint nApplications,
            [In] RM_UNIQUE_PROCESS[] rgApplications, uint nServices, string[] rgsServiceNames);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo,
            [In, Out] RM_PROCESS_INFO[] rgAffectedApps, ref uint lpdwRebootReasons);

        public static List<Process> WhoIsLocking(string path)
        {
            var processes = new List<Process>();
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return processes;

            uint handle;
            // Each call gets its own session key. On failure no session exists, so nothing needs
            // ending.
            if (RmStartSession(out handle, 0, Guid.NewGuid().ToString()) != 0)
                return processes;
            try
            {
                uint needed = 0, count = 0, reasons = 0;
                if (RmRegisterResources(handle, 1, new[] { path }, 0, null, 0, null) != 0)
                    return processes;
                // ERROR_MORE_DATA (234): the first call only tells how many entries there are.
                if (RmGetList(handle, out needed, ref count, null, ref reasons) != 234)
                    return processes;
                // Reached only when the first call reported more data. count is then set to the
                // array's capacity, which RmGetList reads on input.
                var infos = new RM_PROCESS_INFO[needed];
                count = needed;
                if (RmGetList(handle, out needed, ref count, infos, ref reasons) != 0)
                    return processes;
                // Loops over the count RmGetList wrote back, which can be smaller than the array.
                for (int i = 0; i < count; i++)
                {
                    // GetProcessById throws ArgumentException for a process that has exited since,
                    // and that entry is skipped.
                    try { processes.Add(Process.GetProcessById(infos[i].Process.dwProcessId)); }
                    catch (ArgumentException) { }
                }
            }
            finally
            {
                // Also runs on each early return inside try, so every opened session is ended.
                RmEndSession(handle);
            }
            return processes;
        }
    }
}
