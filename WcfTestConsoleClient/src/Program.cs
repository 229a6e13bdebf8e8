/*
 * Drives a WCF client wrapper from the console: it builds the wrapper, makes one Add call, prints
 * the result, then keeps running so the wrapper's two progress events can print their counts.
 */
using DataMigrationWCFService.CallBack;
using MeasurementImportWcfService.CallBack.Default;
using System;
using WCFClient;

namespace WcfTestConsoleClient
{
  internal class Program
  {
    private static void Main(string[] args)
    {
      // Each run passes a fresh GUID string to the constructor.
      WcfClientWrapper _wrapper = new WcfClientWrapper(Guid.NewGuid().ToString());
      int sum = _wrapper.Add(1, 2);

      // Handlers attach only after Add returns, so they see only events raised from here on.
      _wrapper.ImportProgressEvent += _wrapper_ImportProgressEvent;
      _wrapper.DataMigrationProgressEvent += _wrapper_DataMigrationProgressEvent;
      Console.WriteLine(sum);
      // Never exits, keeping the process alive to receive events.
      while (true)
      {

      }
    }

    private static void _wrapper_DataMigrationProgressEvent(object sender, DataMigrationCallBackEntity e)
    {
      // Events with a zero or negative total print nothing.
      if (e.TotalCount > 0)
      {
        Console.WriteLine("Total Count:" + e.TotalCount.ToString());
        Console.WriteLine("Current Count:" + e.CurrentCount.ToString());
      }
    }

    private static void _wrapper_ImportProgressEvent(object sender, MeasurementImportCallBackEntity e)
    {
      if (e.TotalCount > 0)
      {
        Console.WriteLine("Total Requests:" + e.TotalCount.ToString());
        Console.WriteLine("\nAdd Requests:" + e.AddRequestPendingCount.ToString());
        Console.WriteLine("\nDeletel Requests:" + e.DeleteRequestPendingCount.ToString());
        Console.WriteLine("\nRename Requests:" + e.RenameRequestPendingCount.ToString());
        Console.WriteLine("\nOperation Type" + e.ImportStatus.ToString());
      }
    }
  }
}
