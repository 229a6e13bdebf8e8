/*
 * Holds the current reference marker's name and average temperature in static properties and
 * relays marker-property changes through a static event raised with a null sender.
 */
using System;

namespace ZenmeRex.Utils;
public static class MarkerNotificationHelper
{
	public static string CurrentRefernceMarkerName { get; set; }

	public static double CurrentRefernceMarkerAvgTemp { get; set; }

	public static event EventHandler MarkerPropertiesChangeNotification;

	public static void RaiseMarkerPropertiesChangeNotificationEvent(MarkerNotificationHelperEventArgs args)
	{
		// Handlers receive the MarkerNotificationHelperEventArgs typed as EventArgs and must cast
		// it to read the marker details.
		MarkerPropertiesChangeNotification?.Invoke(null, args);
	}
}
public class MarkerNotificationHelperEventArgs : EventArgs
{
	public string RefernceMarkerName { get; set; }

	public double RefernceMarkerAvgTemp { get; set; }

	public bool ShouldNotifyAllMarkers { get; set; }

	public string FcMarkerName { get; set; }
}
