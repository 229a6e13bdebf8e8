/*
 * Rescales report images held as encoded bytes and returns them as PNG bytes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
namespace ZenmeRex.Utils;
public static class ReportUtils
{
	private const int IMAGE_HEIGHT_FOR_REPORT = 240;

	/// <summary>
	/// Small images (height at most 240) are enlarged; taller images are enlarged for normal
	/// reports and shrunk for comparison reports. Example: a 320x240 normal report gives resizeAmount 55.2,
	/// factor 55.2/320 = 0.1725, and output 375x281.
	/// </summary>
	public static byte[] ReSizeImage(byte[] bytes, bool isComparisonReport)
	{
		double resizeAmount = 0.0;
		using Bitmap bitmap = new Bitmap(new MemoryStream(bytes));
		if (bitmap.Height <= IMAGE_HEIGHT_FOR_REPORT)
		{
			resizeAmount = ((!isComparisonReport) ? (bitmap.Height * 0.23) : (bitmap.Height * 0.05));
		}
		else
		{
			resizeAmount = ((!isComparisonReport) ? (bitmap.Height * 0.03) : (bitmap.Height * 0.06));
		}
		float widthRatio = (float)resizeAmount / bitmap.Width;
		float heightRatio = (float)resizeAmount / bitmap.Height;
		// The smaller ratio equals resizeAmount divided by the longer side, so the longer side
		// changes by about resizeAmount pixels. Example: a 640x480 comparison image gives
		// resizeAmount 28.8, factor 0.045 and output 612x459.
		float scaleFactor = (new List<float> { widthRatio, heightRatio }).Min();
		int newHeight;
		int newWidth;
		// Only tall images in comparison reports shrink; every other case adds the scaled amount
		// to each side.
		if (bitmap.Height > IMAGE_HEIGHT_FOR_REPORT && isComparisonReport)
		{
			newHeight = bitmap.Height - (int)Math.Floor(bitmap.Height * scaleFactor);
			newWidth = bitmap.Width - (int)Math.Floor(bitmap.Width * scaleFactor);
		}
		else
		{
			newHeight = bitmap.Height + (int)Math.Floor(bitmap.Height * scaleFactor);
			newWidth = bitmap.Width + (int)Math.Floor(bitmap.Width * scaleFactor);
		}
		using Bitmap resizedBitmap = new Bitmap(newWidth, newHeight);
		using Graphics graphics = Graphics.FromImage(resizedBitmap);
		graphics.CompositingQuality = CompositingQuality.HighSpeed;
		graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
		// The source is stretched over the whole new bitmap; both sides use one factor, so the
		// aspect ratio holds within rounding.
		graphics.DrawImage(bitmap, 0, 0, newWidth, newHeight);
		MemoryStream memoryStream = new MemoryStream();
		// Output is always PNG, whatever the input format.
		resizedBitmap.Save(memoryStream, ImageFormat.Png);
		return memoryStream.ToArray();
	}
}
