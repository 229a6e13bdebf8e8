/*
 * Wraps ShellExecute, used to open a fixed shell location, and WlanDisconnect, used to drop one
 * interface's connection through a NativeWifi WlanClient.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using NativeWifi;

namespace ZenmeRex.Services.Tools.Default
{
  public static class InteropHelper
  {
    [DllImport("shell32.dll")]
    private static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation,
          string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);


    [DllImport("wlanapi.dll")]
    public static extern int WlanDisconnect(
         [In] IntPtr clientHandle,
         [In, MarshalAs(UnmanagedType.LPStruct)] Guid interfaceGuid,
         IntPtr pReserved);

    public enum ShowCommands : int
    {
      SW_HIDE = 0,
      SW_SHOWNORMAL = 1,
      SW_NORMAL = 1,
      SW_SHOWMINIMIZED = 2,
      SW_SHOWMAXIMIZED = 3,
      SW_MAXIMIZE = 3,
      SW_SHOWNOACTIVATE = 4,
      SW_SHOW = 5,
      SW_MINIMIZE = 6,
      SW_SHOWMINNOACTIVE = 7,
      SW_SHOWNA = 8,
      SW_RESTORE = 9,
      SW_SHOWDEFAULT = 10,
      SW_FORCEMINIMIZE = 11,
      SW_MAX = 11
    }
    public static void LaunchWindowsConnectionWizard()
    {
      // Opens the fixed shell string with the "open" verb in a normal window; the returned handle
      // is ignored, so failures go unreported.
      ShellExecute(IntPtr.Zero, "open", "shell:::{21EC2020-3AEA-1069-A2DD-08002B30309D}\\::{38a98528-6cbf-4ca9-8dc0-b1e1d10f7b1b}", null, null, ShowCommands.SW_SHOWNORMAL);
    }

    public static  void Disconnect(WlanClient client, Guid interfaceGuid)
    {
      Type type = client.GetType();
      // The client's native handle is kept in a private field and is read by reflection; if no
      // field has that name, field is null and GetValue throws.
      FieldInfo field = type.GetField("clientHandle", BindingFlags.Instance | BindingFlags.NonPublic);
      IntPtr clientHandle = (IntPtr)field.GetValue(client);
      // The returned status code is discarded.
      WlanDisconnect(clientHandle, interfaceGuid, IntPtr.Zero);
    }

  }
}
