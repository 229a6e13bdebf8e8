using System;

namespace ZenmeRex.Utils;
/// <summary>
/// Process-wide shared bounds for the resistance graph; any caller can overwrite them.
/// </summary>
public static class ScichartData
{
	public static double MaxValueForResistanceGraph { get; set; }

	public static double MinValueForResistanceGraph { get; set; }

	public static string GraphLabelForMaxValue { get; set; }

	public static DateTime MaxTimeForResistanceGraph { get; set; }

	public static DateTime MinTimeForResistanceGraph { get; set; }
}
