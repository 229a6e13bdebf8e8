/*
 * Renders infrared images loaded through ImageLoader into GDI+ bitmaps and WPF BitmapSources, and
 * converts between temperature units. Every public bitmap entry point funnels into
 * GetIs2Bitmap(IsiImage, ...), which either takes the image's own composite or draws one itself
 * through GetCompositeBitmap, RenderMe and GetDrawLocation. The static _isCameraModelTi100 flag is
 * written by the entry points and read by the drawing helpers, so it holds whatever the last entry
 * point stored and is shared by all callers. Marker units can be switched for one drawing and are
 * restored in a finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;
using ZenmeRex.Logger;
using ProtocolBuffers = Selmetra.Thermography.IRAccess.ProtocolBuffers;
namespace ZenmeRex.Utils;
public static partial class Is2Utils
{
	/// <summary>
	/// When true, the locally drawn composite is not rotated, uses the infrared image instead of
	/// MainImage, skips the 90/270 degree rectangle swap and draws no child markers.
	/// </summary>
	private static bool _isCameraModelTi100;

	/// <summary>
	/// Releases the GDI bitmap handle that Bitmap.GetHbitmap creates in
	/// ConvertIsiImageToBitmapImage.
	/// </summary>
	[DllImport("gdi32.dll")]
	private static extern bool DeleteObject(IntPtr hObject);

	/// <summary>
	/// Fahrenheit and Kelvin map across; any other value, including Celsius, gives Celsius, the
	/// same mapping as the public GetTemperatureUnit.
	/// </summary>
	private static TemperatureUnit GetSmartViewTempratureUnit(ProtocolBuffers.TEMP_UNIT tempUnit)
	{
		if (tempUnit == ProtocolBuffers.TEMP_UNIT.TEMP_UNIT_FAHRENHEIT)
		{
			return TemperatureUnit.Fahrenheit;
		}
		if (tempUnit == ProtocolBuffers.TEMP_UNIT.TEMP_UNIT_KELVIN)
		{
			return TemperatureUnit.Kelvin;
		}
		return TemperatureUnit.Celsius;
	}

	public static Bitmap GetIs2Bitmap(string filename, bool includeTemperatureScale, TemperatureUnit unit)
	{
		// Celsius maps to Celsius and Fahrenheit to Fahrenheit; every other TemperatureUnit is
		// passed on as Kelvin.
		ProtocolBuffers.TEMP_UNIT tempUnit = ((unit == TemperatureUnit.Celsius) ? ProtocolBuffers.TEMP_UNIT.TEMP_UNIT_CELSIUS : ((unit == TemperatureUnit.Fahrenheit) ? ProtocolBuffers.TEMP_UNIT.TEMP_UNIT_FAHRENHEIT : ProtocolBuffers.TEMP_UNIT.TEMP_UNIT_KELVIN));
		// This overload always draws with the Ti100 flag off and with temperature values hidden.
		return GetIs2Bitmap(filename, includeTemperatureScale, tempUnit, isCameraModelTi100: false);
	}

	/// <summary>
	/// Loads the file, draws it and unloads it again; the image is unloaded by filename once the
	/// bitmap is built, even if drawing throws.
	/// </summary>
	public static Bitmap GetIs2Bitmap(string filename, bool includeTemperatureScale, ProtocolBuffers.TEMP_UNIT tempUnit, bool isCameraModelTi100 = false, bool isTempValuesToBeShown = false)
	{
		_isCameraModelTi100 = isCameraModelTi100;
		IsiImage image = null;
		// ToUpper makes the test case-insensitive, so .is3 also loads inside
		// AsyncUtils.ExecuteOnUIThread; the image is used right after, so it must be set by the
		// time that call returns.
		if (Path.GetExtension(filename).ToUpper() == ".IS3")
		{
			AsyncUtils.ExecuteOnUIThread(delegate
			{
				image = ImageLoader.LoadImage(filename, null, importIsiFileIfRequired: false);
			});
		}
		else
		{
			image = ImageLoader.LoadImage(filename, null, importIsiFileIfRequired: false);
		}
		try
		{
			return GetIs2Bitmap(image, includeTemperatureScale, tempUnit, isTempValuesToBeShown);
		}
		finally
		{
			ImageLoader.UnloadImage(filename);
		}
	}

	/// <summary>
	/// Draws an image the caller already holds and keeps loaded; only the Ti100 flag is stored
	/// first.
	/// </summary>
	public static Bitmap GetIs2BitmapForEditWindow(IsiImage image, bool includeTemperatureScale, ProtocolBuffers.TEMP_UNIT tempUnit, bool isCameraModelTi100 = false, bool isTempValuesToBeShown = false)
	{
		_isCameraModelTi100 = isCameraModelTi100;
		return GetIs2Bitmap(image, includeTemperatureScale, tempUnit, isTempValuesToBeShown);
	}

	/// <summary>
	/// Same as GetIs2BitmapForEditWindow, but the image comes after the unit in the parameter list.
	/// </summary>
	public static Bitmap GetIs2BitmapOnImportMeasurement(bool includeTemperatureScale, ProtocolBuffers.TEMP_UNIT tempUnit, IsiImage image, bool isCameraModelTi100 = false, bool isTempvaluesToBeShown = false)
	{
		_isCameraModelTi100 = isCameraModelTi100;
		return GetIs2Bitmap(image, includeTemperatureScale, tempUnit, isTempvaluesToBeShown);
	}

	/// <summary>
	/// With the temperature scale the image's own composite is drawn; without it only the image
	/// and its markers. When temperature values are shown, the markers show them in tempUnit for
	/// this drawing and get their previous unit back afterwards.
	/// </summary>
	public static Bitmap GetIs2Bitmap(IsiImage image, bool includeTemperatureScale, ProtocolBuffers.TEMP_UNIT tempUnit, bool isTempValuesToBeShown = false)
	{
		// Captured before any marker is changed so the finally block can put it back; only the
		// first child is consulted, and anything other than a MarkerRadiometric there counts as
		// Celsius.
		TemperatureUnit currentUnit = GetCurrentTemperatureUnit(image);
		if (isTempValuesToBeShown)
		{
			SetMarkerPropertiesInImage(image, GetSmartViewTempratureUnit(tempUnit));
		}
		try
		{
			// With the scale, the library's GetCompositeBitmap is used and the Ti100 flag plays no
			// part; otherwise the local GetCompositeBitmap draws a bitmap at most 320 pixels wide.
			return includeTemperatureScale ? image.GetCompositeBitmap() : GetCompositeBitmap(image);
		}
		finally
		{
			if (isTempValuesToBeShown)
			{
				SetMarkerPropertiesInImage(image, currentUnit);
			}
		}
	}

	public static BitmapSource GetBitmapSourceFromIs2Bitmap(IsiImage image, bool includeTemperatureScale, ProtocolBuffers.TEMP_UNIT tempUnit, bool isCameraModelTi100 = false, bool isTempValuesToBeShown = false)
	{
		_isCameraModelTi100 = isCameraModelTi100;
		ZenmeRexLogger.Logger.LogDebug("START GetBitmapSourceFromISIImage");
		// Managed heap size is logged before and after without forcing a collection, bracketing
		// the conversion.
		ZenmeRexLogger.Logger.LogDebug($"GetTotalMemory = {GC.GetTotalMemory(forceFullCollection: false)}");
		BitmapSource bitmapSource;
		// The Bitmap is disposed once converted; the frozen BitmapSource can then be used from
		// other threads.
		using (Bitmap bitmap = GetIs2Bitmap(image, includeTemperatureScale, tempUnit, isTempValuesToBeShown))
		{
			bitmapSource = ConvertIsiImageToBitmapImage(bitmap);
			bitmapSource.Freeze();
		}
		ZenmeRexLogger.Logger.LogDebug($"GetTotalMemory = {GC.GetTotalMemory(forceFullCollection: false)}");
		ZenmeRexLogger.Logger.LogDebug("END GetBitmapSourceFromISIImage");
		return bitmapSource;
	}

	private static void SetMarkerPropertiesInImage(IsiImage image, TemperatureUnit tempUnit)
	{
		foreach (IsiImage childImage in image.ChildImages)
		{
			if (childImage is MarkerPoint markerPoint)
			{
				markerPoint.DisplayTemperatureOnLabel = markerPoint.DisplayTemperatureOnLabel;
				// Point and shape markers take the unit; other child images are left as they are.
				markerPoint.TemperatureUnit = tempUnit;
			}
			if (childImage is MarkerShape markerShape)
			{
				markerShape.TemperatureUnit = tempUnit;
				// Shapes named with the BATCH prefix get average, maximum and minimum labels
				// switched off on every call, including the restoring call, and nothing here turns
				// them back on.
				if (markerShape.Name.StartsWith("BATCH"))
				{
					markerShape.DisplayAverageOnLabel = markerShape.DisplayMaxOnLabel = (markerShape.DisplayMinOnLabel = false);
				}
			}
		}
	}

	private static TemperatureUnit GetCurrentTemperatureUnit(IsiImage image)
	{
		if (image.ChildImages.Count > 0 && image.ChildImages[0] is MarkerRadiometric markerRadiometric)
		{
			return markerRadiometric.TemperatureUnit;
		}
		return TemperatureUnit.Celsius;
	}

	private static Bitmap GetCompositeBitmap(IsiImage image)
	{
		Bitmap result;
		// Landscape or square images keep the 320 width and derive the height; portrait images
		// keep the 240 height and derive the width. Example: drawn size 640x480 gives ratio 1.333
		// and 320x240; 240x320 gives ratio 0.75 and 180x240; a square gives 320x320.
		Size topLevelDrawingSurfaceSize = new Size(320, 240);
		float width = topLevelDrawingSurfaceSize.Width;
		float height = topLevelDrawingSurfaceSize.Height;
		float aspectRatio = (float)image.DrawnSize.Width / image.DrawnSize.Height;
		if (aspectRatio >= 1f)
		{
			height = width / aspectRatio;
		}
		else
		{
			width = aspectRatio * height;
		}
		Size size = new Size((int)width, (int)height);
		result = new Bitmap(size.Width, size.Height);
		using (Graphics graphics = Graphics.FromImage(result))
		{
			Rectangle rectParent = new Rectangle(new Point(0, 0), size);
			graphics.Clip = new Region(rectParent);
			float centreX = rectParent.Width / 2f;
			float centreY = rectParent.Height / 2f;
			// Translating to the centre, rotating and translating back turns the drawing about the
			// bitmap centre so the rotated image stays centred.
			graphics.TranslateTransform(centreX, centreY);
			if (!_isCameraModelTi100)
			{
				graphics.RotateTransform(image.Angle);
			}
			graphics.TranslateTransform(0f - centreX, 0f - centreY);
			// RenderMe and GetDrawLocation compute the same rectangle, so the main image and its
			// child markers share one frame.
			RenderMe(graphics, rectParent, size, forPrinting: true, image);
			Rectangle drawLocation = GetDrawLocation(rectParent, size, forPrinting: true, image);
			if (!_isCameraModelTi100)
			{
				foreach (IsiImage childImage in image.ChildImages)
				{
					// Each child is drawn into the parent's rectangle with the parent's angle,
					// inside the same clipped, rotated Graphics.
					childImage.Draw(graphics, drawLocation, size, forPrinting: true, image.Angle, image);
				}
				return result;
			}
			return result;
		}
	}

	/// <summary>
	/// Nothing is drawn when MainImage is null, even in the Ti100 case that draws a different
	/// image.
	/// </summary>
	private static void RenderMe(Graphics g, Rectangle rectParent, Size topLevelDrawingSurfaceSize, bool forPrinting, IsiImage parentImage)
	{
		if (parentImage.MainImage != null)
		{
			Rectangle rectangle = GetDrawLocation(rectParent, topLevelDrawingSurfaceSize, forPrinting, parentImage);
			if (_isCameraModelTi100)
			{
				// The Ti100 path requires the image to be an OANemesisImage; the cast throws
				// otherwise.
				Image infraredImage = ((OANemesisImage)parentImage).GetInfraredImage();
				g.DrawImage(infraredImage, rectangle);
			}
			else
			{
				g.DrawImage(parentImage.MainImage, rectangle);
			}
		}
	}

	private static Rectangle GetDrawLocation(Rectangle parentRect, Size topLevelDrawingSurfaceSize, bool forPrinting, IsiImage image)
	{
		Rectangle result = parentRect;
		IsiImageLocation isiImageLocation = image.Location;
		// A positive surface width asks the image for its location at that size; otherwise the
		// stored Location is used.
		if (topLevelDrawingSurfaceSize.Width > 0)
		{
			isiImageLocation = image.GetLocation(topLevelDrawingSurfaceSize, forPrinting);
		}
		// LocationRel holds fractions of the parent size. Example: Left 0.1 and Right 0.9 on a 320
		// wide parent give x 32 and width 256.
		float left = isiImageLocation.LocationRel.Left * parentRect.Size.Width;
		float right = isiImageLocation.LocationRel.Right * parentRect.Size.Width;
		float top = isiImageLocation.LocationRel.Top * parentRect.Size.Height;
		float bottom = isiImageLocation.LocationRel.Bottom * parentRect.Size.Height;
		result = new Rectangle((int)left, (int)top, (int)(right - left), (int)(bottom - top));
		if (!_isCameraModelTi100)
		{
			double angle = image.Angle;
			// At exactly 90 or 270 degrees the relative location is dropped and a rectangle with
			// swapped sides is centred on the parent, so after the centre rotation it fills the
			// frame. Example: parent 320x240 gives x 40, y -40, size 240x320.
			if (angle == 90.0 || angle == 270.0)
			{
				int x = parentRect.Width / 2 - parentRect.Height / 2;
				int y = parentRect.Height / 2 - parentRect.Width / 2;
				result = new Rectangle(x, y, parentRect.Height, parentRect.Width);
			}
		}
		return result;
	}

	public static bool ImportIrbFile(string sourceFilename, string destinationFileName)
	{
		// The library may change destinationFileName through ref, but that new value stays inside
		// this method.
		return ImageLoader.ImportIRBFile(sourceFilename, ref destinationFileName, null);
	}

	/// <summary>
	/// Always uses the image's own composite, with whatever marker units the image currently holds.
	/// </summary>
	public static BitmapSource GetBitmapSourceFromCompositeBitmap(IsiImage image)
	{
		ZenmeRexLogger.Logger.LogDebug("START GetBitmapSourceFromISIImage");
		ZenmeRexLogger.Logger.LogDebug($"GetTotalMemory = {GC.GetTotalMemory(forceFullCollection: false)}");
		BitmapSource result;
		using (Bitmap imageValue = image.GetCompositeBitmap())
		{
			result = ConvertIsiImageToBitmapImage(imageValue);
		}
		ZenmeRexLogger.Logger.LogDebug($"GetTotalMemory = {GC.GetTotalMemory(forceFullCollection: false)}");
		ZenmeRexLogger.Logger.LogDebug("END GetBitmapSourceFromISIImage");
		return result;
	}

	public static BitmapSource ConvertIsiImageToBitmapImage(this Bitmap imageValue)
	{
		// The GDI handle is owned by this method and is deleted in the finally block even if
		// creating the BitmapSource throws.
		IntPtr hbitmap = imageValue.GetHbitmap();
		try
		{
			// Int32Rect.Empty converts the whole bitmap; the result is frozen before it is
			// returned.
			BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(hbitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			bitmapSource.Freeze();
			return bitmapSource;
		}
		finally
		{
			DeleteObject(hbitmap);
		}
	}

	public static TemperatureUnit GetTemperatureUnit(ProtocolBuffers.TEMP_UNIT tempUnit)
	{
		TemperatureUnit result = TemperatureUnit.Celsius;
		if (tempUnit == ProtocolBuffers.TEMP_UNIT.TEMP_UNIT_FAHRENHEIT)
		{
			result = TemperatureUnit.Fahrenheit;
		}
		else if (tempUnit == ProtocolBuffers.TEMP_UNIT.TEMP_UNIT_KELVIN)
		{
			result = TemperatureUnit.Kelvin;
		}
		return result;
	}

	/// <summary>
	/// toConvert is the target unit and from the source. Equal units return the value unchanged.
	/// Examples: Celsius 100 to Fahrenheit gives 212; Kelvin 300 to Celsius gives 26.85; Fahrenheit
	/// 32 to Kelvin gives (32 + 459.67) * 5 / 9 = 273.15. A pair outside the three units returns
	/// 0.0.
	/// </summary>
	public static double ConvertTemperatureUnits(TemperatureUnit toConvert, TemperatureUnit from, double value)
	{
		double result = 0.0;
		if (toConvert == from)
		{
			return value;
		}
		switch (toConvert)
		{
		case TemperatureUnit.Fahrenheit:
			switch (from)
			{
			case TemperatureUnit.Kelvin:
				result = 1.8 * (value - 273.15) + 32.0;
				break;
			case TemperatureUnit.Celsius:
				result = value * 9.0 / 5.0 + 32.0;
				break;
			}
			break;
		case TemperatureUnit.Kelvin:
			switch (from)
			{
			case TemperatureUnit.Celsius:
				result = value + 273.15;
				break;
			case TemperatureUnit.Fahrenheit:
				result = (value + 459.67) * 5.0 / 9.0;
				break;
			}
			break;
		case TemperatureUnit.Celsius:
			switch (from)
			{
			case TemperatureUnit.Kelvin:
				result = value - 273.15;
				break;
			case TemperatureUnit.Fahrenheit:
				result = (value - 32.0) * 5.0 / 9.0;
				break;
			}
			break;
		}
		return result;
	}
}
