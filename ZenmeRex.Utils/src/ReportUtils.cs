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
	/// reports and shrunk for comparison reports. Example: a 320x240 normal report gives num 55.2,
	/// factor 55.2/320 = 0.1725, and output 375x281.
	/// </summary>
	public static byte[] ReSizeImage(byte[] bytes, bool isComparisonReport)
	{
		double num = 0.0;
		using Bitmap bitmap = new Bitmap(new MemoryStream(bytes));
		if (bitmap.Height <= 240)
		{
			num = ((!isComparisonReport) ? ((double)bitmap.Height * 0.23) : ((double)bitmap.Height * 0.05));
		}
		else
		{
			num = ((!isComparisonReport) ? ((double)bitmap.Height * 0.03) : ((double)bitmap.Height * 0.06));
		}
		float num2 = (float)num / (float)bitmap.Width;
		float num3 = (float)num / (float)bitmap.Height;
		// The smaller ratio is taken so both sides scale by the same factor and the aspect ratio
		// is kept.
		float num4 = (new List<float> { num2, num3 }).Min();
		int num5;
		int num6;
		if (bitmap.Height > 240 && isComparisonReport)
		{
			num5 = bitmap.Height - (int)Math.Floor((float)bitmap.Height * num4);
			num6 = bitmap.Width - (int)Math.Floor((float)bitmap.Width * num4);
		}
		else
		{
			num5 = bitmap.Height + (int)Math.Floor((float)bitmap.Height * num4);
			num6 = bitmap.Width + (int)Math.Floor((float)bitmap.Width * num4);
		}
		using Bitmap bitmap2 = new Bitmap(num6, num5);
		using Graphics graphics = Graphics.FromImage(bitmap2);
		graphics.CompositingQuality = CompositingQuality.HighSpeed;
		graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
		graphics.DrawImage(bitmap, 0, 0, num6, num5);
		MemoryStream memoryStream = new MemoryStream();
		// The output is always PNG, whatever the input format.
		bitmap2.Save(memoryStream, ImageFormat.Png);
		return memoryStream.ToArray();
	}
}
