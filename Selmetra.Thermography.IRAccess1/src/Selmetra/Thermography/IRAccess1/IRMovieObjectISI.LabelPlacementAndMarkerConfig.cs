using System;
using System.Drawing;

using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRAccess1
{
	abstract internal partial class IRMovieObjectISI :
		PrivatePropertiesContainer,
		IRMovieObject
	{
		#region == Drawing Markers ========================================================

		/// <summary>
		/// Finds position for display text that minimizes overlap with bounding rectangle of the marker.
		/// </summary>
		/// <param name="markerCenter">Anchor point for the center of the marker. This can be different than the center of the rect that bounds the marker.</param>
		/// <param name="lineOriginLocation">Origin of the line
		/// segment from the mid point of the top of rectMarker to the desired the center of the text's bounding rect. This
		/// point may be shifted left or right if doing so would reduce overlap of the text's bounding rect with marker's bounding
		/// rect.</param>
		protected Rectangle GetLocationOfTextBox(
			String label,
			Font font,
			float rotationAngle,
			ContentAlignment textAlignment,
			Graphics g,
			Point originalGraphicLocation,
			Size topLevelDrawingSurfaceSize,
			Rectangle rectMarker,
			Point markerCenter,
			LineOriginLocation lineOriginLocation,
			bool forPrinting,
			bool isParentALineMarker
			)
		{
			// Compared against isParentALineMarker below; line markers keep their computed spot
			// and skip the overlap search further down.
			bool boolTrue = true;
			Size textSize = Size.Ceiling(g.MeasureString(label, font));
			Size sizeVisibleMarker = new Size(rectMarker.Width, rectMarker.Height);

			// Handle rotation angle
			float angle = rotationAngle;
			Size sizeMarker = sizeVisibleMarker;
			// Only exact quarter turns of 90 or 270 swap width and height, so the label is placed
			// around the marker as it looks after rotation. Any other angle uses the unrotated
			// size.
			if (angle == 90f || angle == 270f)
			{
				sizeMarker.Width = sizeVisibleMarker.Height;
				sizeMarker.Height = sizeVisibleMarker.Width;
			}

			// Centers the marker on the origin. Integer division truncates toward zero, so a 5x5
			// marker spans -2 to 3, not -2.5 to 2.5.
			int i4Top = sizeMarker.Height / -2;
			int i3Left = sizeMarker.Width / -2;

			Rectangle visibleMarkerRect = new Rectangle(i3Left, i4Top, sizeMarker.Width, sizeMarker.Height);
			// The text rectangle is also relative to the marker center, so both rectangles can be
			// tested for overlap without translating either one.
			Rectangle unadjustedTextLocation = CalcTextMarkerLocation(textSize, sizeMarker, textAlignment);
			if (isParentALineMarker == boolTrue)
			{
				// Implicit Rectangle to RectangleF conversions, because the line helper works in
				// floats.
				RectangleF visibleMarkerRef = visibleMarkerRect;
				RectangleF unadjustedTextLocationRectF = unadjustedTextLocation;
				unadjustedTextLocation = CalcTextMarkerLocationForLine(unadjustedTextLocationRectF, visibleMarkerRef, lineOriginLocation, textAlignment);
			}

			// Reorigin
			Rectangle boundingRect = unadjustedTextLocation;
			// Parent extent in marker-centered coordinates: the 480 by 640 area whose origin sits
			// at -markerCenter. For 90 and 270 the width and height are swapped to 640 by 480, and
			// the origin is moved so the area still covers the rotated image.
			Rectangle associatedparentRect = new Rectangle(-markerCenter.X, -markerCenter.Y, 480, 640);
			Rectangle parentMarkerRect = associatedparentRect;
			if (angle == 90f)
			{
				parentMarkerRect = new Rectangle(-associatedparentRect.Bottom, associatedparentRect.X, 640, 480);
				
			}
			else if (angle == 180f)
			{
				parentMarkerRect = new Rectangle(-associatedparentRect.Right, -associatedparentRect.Bottom, 480, 640);
			}
			else if (angle == 270f)
			{
				parentMarkerRect = new Rectangle(associatedparentRect.Y, -associatedparentRect.Right, 640, 480);
			}
			// The label is first pushed inside the parent area. The overlap test below runs on
			// this moved rectangle, not on the one from the alignment alone.
			boundingRect = KeepWithinRect(parentMarkerRect, unadjustedTextLocation);

			// Original maker position:
			//  Does unadjustedTextLocation intersect marker's visible rect.
			if (isParentALineMarker == false && boundingRect.IntersectsWith(visibleMarkerRect))
			{
				// Adjust location of unadjustedTextLocation around the marker, positioning the
				// label near to the marker but not overlapping it. Then, if any part of the adjusted location lies outside of graphics surface,
				// shift the entire text rect back on to the surface.
				Rectangle adjLocation = boundingRect;

				// Walks every integer from TopLeft upward and tries each as an alignment. Only the
				// defined ContentAlignment values give a real placement. Other values fall to the
				// empty default rectangle. The first candidate that is clamped into the parent and
				// clear of the marker wins. If none is found, boundingRect keeps its clamped but
				// overlapping value.
				int j = (int)ContentAlignment.TopLeft;
				do
				{
					unadjustedTextLocation = CalcTextMarkerLocation(textSize, sizeMarker, (ContentAlignment)j);
					adjLocation = KeepWithinRect(parentMarkerRect, unadjustedTextLocation);
					if (!adjLocation.IntersectsWith(visibleMarkerRect))
					{
						boundingRect = adjLocation;
						break;
					}
				}
				while (++j < 1024);

			}

			// GC.KeepAlive keeps this instance reachable until this point in the method.
			GC.KeepAlive(this);
			return boundingRect;
		}
		
		/// <summary>
		/// Calculates initial position of the text marker label without intersection testing.
		/// </summary>
		protected Rectangle CalcTextMarkerLocation(Size textSize, Size markerSize, ContentAlignment textAlignment)
		{
			Rectangle location = default(Rectangle);
			
			// A 2 pixel gap between the marker edge and the text. Example: text 40x12 and marker
			// 10x10 with TopLeft give x = -40-5-2 = -47 and y = -12-5-2 = -19.
			Size epsilons = new Size(2,2);

			switch ( textAlignment )
			{
				case ContentAlignment.BottomCenter:
				{
					// calculate origin of graphic
					location = new Rectangle(-textSize.Width / 2, markerSize.Height / 2 + epsilons.Height, textSize.Width, textSize.Height);
					return location;
				}

				case ContentAlignment.BottomLeft:
				{
					// calculate origin of graphic
					location = new Rectangle(-textSize.Width - markerSize.Width / 2 - epsilons.Width, markerSize.Height / 2 + epsilons.Height, textSize.Width, textSize.Height);
					return location;
				}

				case ContentAlignment.BottomRight:
				{
					// calculate origin of graphic
					// bottom right
					location = new Rectangle(markerSize.Width / 2 + epsilons.Width, markerSize.Height / 2 + epsilons.Height, textSize.Width, textSize.Height);
					return location;
				}

				case ContentAlignment.MiddleCenter:
				{
					// calculate origin of graphic
					location = new Rectangle(-textSize.Width / 2, -textSize.Height / 2, textSize.Width, textSize.Height);
					return location;
				}

				case ContentAlignment.MiddleLeft:
				{
					// calculate origin of graphic
					location = new Rectangle(-textSize.Width - markerSize.Width / 2 - epsilons.Width, -textSize.Height / 2, textSize.Width, textSize.Height);
					return location;
				}

				case ContentAlignment.MiddleRight:
				{
					// calculate origin of graphic
					location = new Rectangle((markerSize.Width / 2) + epsilons.Width, -textSize.Height / 2, textSize.Width, textSize.Height);
					return location;
				}

				case ContentAlignment.TopCenter:
				{
					// calculate origin of graphic
					location = new Rectangle(-textSize.Width / 2, -textSize.Height - markerSize.Height / 2 - epsilons.Height, textSize.Width, textSize.Height);
					return location;
				}

				case ContentAlignment.TopLeft:
				{
					// calculate origin of graphic
					location = new Rectangle(-textSize.Width - markerSize.Width / 2 - epsilons.Width, -textSize.Height - markerSize.Height / 2 - epsilons.Height, textSize.Width, textSize.Height);
					return location;
				}

				case ContentAlignment.TopRight:
				{
					// calculate origin of graphic
					location = new Rectangle(markerSize.Width / 2 + epsilons.Width, -textSize.Height - markerSize.Height / 2 - epsilons.Height, textSize.Width, textSize.Height);
					return location;
				}

			}
			// Reached only for values that are not among the nine alignments. It returns an empty
			// rectangle at the origin.
			GC.KeepAlive(this);
			return location;
		}

		/// <summary>
		/// Adjust text location so it is not obscured by the line to it from the center of the references rect outline.
		/// </summary>
		/// <param name="markerLineSlope">Is always the slope of the marker line segment, vector.</param>
		protected RectangleF adjustLocationForLineOverlap(RectangleF unadjustedTextLocation, RectangleF newLocationF, float markerLineSlope, ContentAlignment alignment)
		{
			PointF origin = new PointF(0.0f, 0.0f);

			//Marker paddingsize
			Size markerSize = new Size(2, 2);

			// Starts half a text box plus 2 pixels of padding up and to the left. Example: text
			// 40x12 gives an origin of (-22, -8). Each case below then shifts this away from the
			// line by one more half box plus padding.
			origin.X = -(markerSize.Width + (float)(unadjustedTextLocation.Width * 0.5));
			origin.Y = -(markerSize.Height + (float)(unadjustedTextLocation.Height * 0.5));

			switch ( alignment )
			{
				case ContentAlignment.BottomCenter:
				{
					// Slope bands, by absolute value: above 1.66 is steep, 0.66 to 1.66 is
					// diagonal, and below 0.66 is shallow. In the top and bottom cases a steep
					// line returns the text unchanged. A diagonal line shifts it. A shallow line
					// falls through and only the base origin is applied.
					if (markerLineSlope > 1.66f || markerLineSlope < -1.66f)
					{
						//Text over line
						GC.KeepAlive(this);
						return unadjustedTextLocation;
					}
					else if ((markerLineSlope > 0.66f && markerLineSlope <= 1.66f) || (markerLineSlope > -1.66f && markerLineSlope <= -0.66f))
					{
						//Line in middle
						origin.Y += (markerSize.Height + (float)(unadjustedTextLocation.Height * 0.5));
						break;
					}
				break;
				}

				case ContentAlignment.BottomLeft:
				{
					// Corner cases use the asymmetric bands -2.5 to 0.3 or -0.3 to 2.5. The sign
					// matters here because a rising line and a falling line cross different
					// corners.
					if (markerLineSlope <= 0.3f && markerLineSlope >= -2.5f)
					{
						//Text over line
						GC.KeepAlive(this);
						return unadjustedTextLocation;
					}
					else if (markerLineSlope < -2.5f || markerLineSlope > 2.5f)
					{
						//Line between text and center of marker
						origin.X -= (markerSize.Width + (float)(unadjustedTextLocation.Width * 0.5));
						origin.Y += (markerSize.Height + (float)(unadjustedTextLocation.Height * 0.5));
						break;
					}
				break;
				}

				case ContentAlignment.BottomRight:
				{
					if (markerLineSlope >= -0.3f && markerLineSlope <= 2.5f)
					{
						//Text over line
						GC.KeepAlive(this);
						return unadjustedTextLocation;
					}
					else if (markerLineSlope < -2.5f || markerLineSlope > 2.5f)
					{
						//Line between text and center of marker
						origin.X += (markerSize.Width + (float)(unadjustedTextLocation.Width * 0.5));
						origin.Y += (markerSize.Height + (float)(unadjustedTextLocation.Height * 0.5));
						break;
					}
				break;
				}

				case ContentAlignment.MiddleCenter:
				{
					//Label is ontop
					origin.X += 0;
					origin.Y += 0;
					break;
				}

				case ContentAlignment.MiddleLeft:
				{
					if (markerLineSlope > -0.66f && markerLineSlope < 0.66f)
					{
						//Text is over line
						GC.KeepAlive(this);
						return unadjustedTextLocation;
					}
					else if ((markerLineSlope > 0.66f && markerLineSlope <= 1.66f) || (markerLineSlope > -1.66f && markerLineSlope <= -0.66f))
					{
						//Line is in middle
						origin.X -= (markerSize.Width + (float)(unadjustedTextLocation.Width * 0.5));
						break;
					}
				break;
				}

				case ContentAlignment.MiddleRight:
				{
					if (markerLineSlope > -0.66f && markerLineSlope < 0.66f)
					{
						//Text is over line
						GC.KeepAlive(this);
						return unadjustedTextLocation;
					}
					else if ((markerLineSlope > 0.66f && markerLineSlope <= 1.66f) || (markerLineSlope > -1.66f && markerLineSlope <= -0.66f))
					{
						//Line is in middle
						origin.X += (markerSize.Width + (float)(unadjustedTextLocation.Width * 0.5));
						break;
					}
				break;
				}

				case ContentAlignment.TopCenter:
				{
					if (markerLineSlope > 1.66f || markerLineSlope < -1.66f)
					{
						//Text over line
						GC.KeepAlive(this);
						return unadjustedTextLocation;
					}
					else if ((markerLineSlope > 0.66f && markerLineSlope <= 1.66f) || (markerLineSlope > -1.66f && markerLineSlope <= -0.66f))
					{
						//Line in middle
						origin.Y -= (markerSize.Height + (float)(unadjustedTextLocation.Height * 0.5));
						break;
					}
				break;
				}

				case ContentAlignment.TopLeft:
				{
					if (markerLineSlope >= -0.3f && markerLineSlope <= 2.5f)
					{
						//over line
						GC.KeepAlive(this);
						return unadjustedTextLocation;
					}
					else if (markerLineSlope < -2.5f || markerLineSlope > 2.5f)
					{
						//Line between
						origin.X -= (markerSize.Width + (float)(unadjustedTextLocation.Width * 0.5));
						origin.Y -= (markerSize.Height + (float)(unadjustedTextLocation.Height * 0.5));
						break;
					}
				break;
				}

				case ContentAlignment.TopRight:
				{
					if (markerLineSlope <= 0.3f && markerLineSlope >= -2.5f)
					{
						//Text out of adjustment zone
						GC.KeepAlive(this);
						return unadjustedTextLocation;
					}
					else if (markerLineSlope < -2.5f || markerLineSlope > 2.5f)
					{
						//Line between text and center
						origin.X += (markerSize.Width + (float)(unadjustedTextLocation.Width * 0.5));
						origin.Y -= (markerSize.Height + (float)(unadjustedTextLocation.Height * 0.5));
						break;
					}
				break;
				}
			}

			//Add origin to current position
			newLocationF.X += origin.X;
			newLocationF.Y += origin.Y;

			GC.KeepAlive(this);
			return newLocationF;
		}

		// Other functions are overloaded and operate differently than this function does, causing bugs.
		protected Rectangle KeepWithinRect(Size topLevelDrawingSurfaceSize, Rectangle adjLocation)
		{
			Point surfaceOrigin = new Point(0, 0);
			Rectangle surfaceRect = new Rectangle(surfaceOrigin, topLevelDrawingSurfaceSize);
			// Clamps by translation only and never resizes. When the rectangle is wider or taller
			// than the surface, the left or top edge is aligned and the other edge stays outside.
			// Example: surface width 100 and rect x=90, w=20 give an x offset of -10.
			if (surfaceRect.Contains(adjLocation))
			{
				GC.KeepAlive(this);
				return adjLocation;
			}

			int xOffset = 0;
			int yOffset = 0;
			if (adjLocation.Left < surfaceRect.Left)
			{
				xOffset = surfaceRect.Left - adjLocation.Left;
			}
			else if (adjLocation.Right > surfaceRect.Right)
			{
				xOffset = surfaceRect.Right - adjLocation.Right;
			}
			if (adjLocation.Top < surfaceRect.Top)
			{
				yOffset = surfaceRect.Top - adjLocation.Top;
			}
			else if (adjLocation.Bottom > surfaceRect.Bottom)
			{
				yOffset = surfaceRect.Bottom - adjLocation.Bottom;
			}
			adjLocation.Offset(xOffset, yOffset);

			GC.KeepAlive(this);
			return adjLocation;
		}

		// Other functions are overloaded and operate differently than this function does, causing bugs.
		protected Rectangle KeepWithinRect(Rectangle rectParent, Rectangle adjLocation)
		{
			// Same clamp against an arbitrary parent rectangle, which may have a negative origin,
			// as it does in marker-centered coordinates. Example: parent left -50 and rect left
			// -60 give an x offset of +10.
			if (rectParent.Contains(adjLocation))
			{
				GC.KeepAlive(this);
				return adjLocation;
			}

			int xOffset = 0;
			int yOffset = 0;
			if (adjLocation.Left < rectParent.Left)
			{
				xOffset = rectParent.Left - adjLocation.Left;
			}
			else if (adjLocation.Right > rectParent.Right)
			{
				xOffset = rectParent.Right - adjLocation.Right;
			}
			if (adjLocation.Top < rectParent.Top)
			{
				yOffset = rectParent.Top - adjLocation.Top;
			}
			else if (adjLocation.Bottom > rectParent.Bottom)
			{
				yOffset = rectParent.Bottom - adjLocation.Bottom;
			}
			adjLocation.Offset(xOffset, yOffset);

			GC.KeepAlive(this);
			return adjLocation;
		}

		/// <summary>
		/// Maps an alignment to match the image rotation. MiddleCenter maps to itself. Angles other
		/// than exactly 90, 180 or 270 return the value unchanged.
		/// </summary>
		protected ContentAlignment RotateTextAlignment(ContentAlignment value, float rotationAngle)
		{
			ContentAlignment rotatedValue = value;

			if (rotationAngle == 90f)
			{
				switch (value)
				{
					case ContentAlignment.TopLeft:
					{
						rotatedValue = ContentAlignment.BottomLeft;
						break;
					}

					case ContentAlignment.TopCenter:
					{
						rotatedValue = ContentAlignment.MiddleLeft;
						break;
					}

					case ContentAlignment.TopRight:
					{
						rotatedValue = ContentAlignment.TopLeft;
						break;
					}

					case ContentAlignment.MiddleLeft:
					{
						rotatedValue = ContentAlignment.BottomCenter;
						break;
					}

					case ContentAlignment.MiddleCenter:
					{
						rotatedValue = ContentAlignment.MiddleCenter;
						break;
					}

					case ContentAlignment.MiddleRight:
					{
						rotatedValue = ContentAlignment.TopCenter;
						break;
					}

					case ContentAlignment.BottomLeft:
					{
						rotatedValue = ContentAlignment.BottomRight;
						break;
					}

					case ContentAlignment.BottomCenter:
					{
						rotatedValue = ContentAlignment.MiddleRight;
						break;
					}

					case ContentAlignment.BottomRight:
					{
						rotatedValue = ContentAlignment.TopRight;
						break;
					}

				}

			}
			else if (rotationAngle == 180f)
			{
				switch (value)
				{
					case ContentAlignment.TopLeft:
					{
						rotatedValue = ContentAlignment.BottomRight;
						break;
					}

					case ContentAlignment.TopCenter:
					{
						rotatedValue = ContentAlignment.BottomCenter;
						break;
					}

					case ContentAlignment.TopRight:
					{
						rotatedValue = ContentAlignment.BottomLeft;
						break;
					}

					case ContentAlignment.MiddleLeft:
					{
						rotatedValue = ContentAlignment.MiddleRight;
						break;
					}

					case ContentAlignment.MiddleCenter:
					{
						rotatedValue = ContentAlignment.MiddleCenter;
						break;
					}

					case ContentAlignment.MiddleRight:
					{
						rotatedValue = ContentAlignment.MiddleLeft;
						break;
					}

					case ContentAlignment.BottomLeft:
					{
						rotatedValue = ContentAlignment.TopRight;
						break;
					}

					case ContentAlignment.BottomCenter:
					{
						rotatedValue = ContentAlignment.TopCenter;
						break;
					}

					case ContentAlignment.BottomRight:
					{
						rotatedValue = ContentAlignment.TopLeft;
						break;
					}

				}

			}
			else if (rotationAngle == 270f)
			{
				switch (value)
				{
					case ContentAlignment.TopLeft:
					{
						rotatedValue = ContentAlignment.TopRight;
						break;
					}

					case ContentAlignment.TopCenter:
					{
						rotatedValue = ContentAlignment.MiddleRight;
						break;
					}

					case ContentAlignment.TopRight:
					{
						rotatedValue = ContentAlignment.BottomRight;
						break;
					}

					case ContentAlignment.MiddleLeft:
					{
						rotatedValue = ContentAlignment.TopCenter;
						break;
					}

					case ContentAlignment.MiddleCenter:
					{
						rotatedValue = ContentAlignment.MiddleCenter;
						break;
					}

					case ContentAlignment.MiddleRight:
					{
						rotatedValue = ContentAlignment.BottomCenter;
						break;
					}

					case ContentAlignment.BottomLeft:
					{
						rotatedValue = ContentAlignment.TopLeft;
						break;
					}

					case ContentAlignment.BottomCenter:
					{
						rotatedValue = ContentAlignment.MiddleLeft;
						break;
					}

					case ContentAlignment.BottomRight:
					{
						rotatedValue = ContentAlignment.BottomLeft;
						break;
					}

					}

			}

			return rotatedValue;
		}

		protected Rectangle MakeCanonical(Rectangle r)
		{
			// Normalizes a rectangle with negative width or height so that Left is at most Right
			// and Top is at most Bottom.
			Rectangle res = Rectangle.FromLTRB(Math.Min(r.Left, r.Right), Math.Min(r.Top, r.Bottom), Math.Max(r.Left, r.Right), Math.Max(r.Top, r.Bottom));
			GC.KeepAlive(this);
			return res;
		}


		protected ContentAlignment GetMarkerConfig_ContentAlignment(IRMarker marker, RectangleF markerExtent, ContentAlignment defaultValue)
		{
			ContentAlignment rv = defaultValue;
			IConfigDataContainer config = marker.ConfigData;
			if (null != config)
			{
				if (GetMarkerConfigIndex(config, "LabelAlignment") >= 0)
				{
					string s = GetMarkerConfigData(config, "LabelAlignment");
					// Enum.Parse is case-sensitive here and throws on a name that is not a
					// ContentAlignment member, or on an empty string.
					rv = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), s);
				}
			}

			// Prevent use of MiddleCenter content alignment because the bounding
			// rectangle would equal the markerRect's center and overlap it.
			rv = (ContentAlignment.MiddleCenter == rv) ? ContentAlignment.TopCenter : rv;

			return rv;
		}

		protected Color GetMarkerConfig_Color(IRMarker marker)
		{
			// Opaque white is used when there is no config or the MarkerColor entry is empty.
			Color markerColor = Color.FromArgb(255, 255, 255, 255);
			IConfigDataContainer config = marker.ConfigData;
			if (null != config)
			{
				ColorConverter colorConverter = new ColorConverter();
				string s = GetMarkerConfigData(config, "MarkerColor");
				if (false == String.IsNullOrEmpty(s))
				{
					// The invariant culture keeps the parsing of numeric colour strings the same
					// on every locale. Unknown names throw from ColorConverter.
					markerColor = (Color)colorConverter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, s);
				}
			}
			GC.KeepAlive(this);
			return markerColor;
		}


		/// <param name="location">Marker bounding rectangle with origin at center of imagery relative to marker location</param>
		protected ContentAlignment GetLabelAlignment_BestPick(RectangleF location)
		{
			// Ignores location and always returns TopCenter.
			return System.Drawing.ContentAlignment.TopCenter;
		}


		protected string GetMarkerConfigData(IConfigDataContainer config, string key)
		{
			string r = string.Empty;
			if (null != config)
			{
				int idx = GetMarkerConfigIndex(config, key);
				if (idx >= 0)
				{
					int iVersion = 0;
					// iVersion is passed by ref, and the version it returns is not used.
					r = config.GetConfigItemData(idx, ref iVersion);
				}
			}
			GC.KeepAlive(this);
			return r;
		}

		protected int GetMarkerConfigIndex(IConfigDataContainer config, string key)
		{
			int rv = -1;
			if (null != config)
			{
				int iKeys = config.GetConfigItemsCount();
				for (int i = 0; i < iKeys; ++i)
				{
					int iVersion = 0;
					// String.CompareTo is a culture-sensitive comparison. The first matching key
					// wins when keys repeat.
					if (0 == config.GetConfigItemKey(i, ref iVersion).CompareTo(key))
					{
						rv = i;
						break;
					}
				}
			}
			GC.KeepAlive(this);
			return rv;
		}

		protected bool GetMarkerConfigBool(IConfigDataContainer config, string key, bool defaultValue)
		{
			bool rv = defaultValue;
			if (null != config)
			{
				if (GetMarkerConfigIndex(config, key) >= 0)
				{
					// When the stored text is not "true" or "false", TryParse sets rv to false,
					// replacing defaultValue.
					bool.TryParse(GetMarkerConfigData(config, key), out rv);
				}
			}
			GC.KeepAlive(this);
			return rv;
		}


		protected Font GetFont(Size drawingSurfaceSize, Rectangle displayRect, bool forPrinting)
		{
			// Screen labels scale up as the shorter display side drops below 480. Example: a side
			// of 240 and a base of 9 pt give 9*2+0.571 = 18.571 pt. At 480 or more, or at 0, the
			// base size stays.
			float size = SystemFonts.DefaultFont.SizeInPoints;
			if (forPrinting)
			{
				// Drawing surface is presumed to be always a printer page with a
				// fixed pixels per inch resolution.
				if (drawingSurfaceSize.Width <= 320)
				{
					// Camera panel used (even though printing) where surface.Width
					// corresponds with the fraction of Full VGA is width of the
					// surface.
					size = 10;
				}
				else if (drawingSurfaceSize.Width <= 640)
				{
					size = 14;
				}
				else if (drawingSurfaceSize.Width <= 1280)
				{
					// Print sizes by surface width: up to 320 gives 10, up to 640 gives 14, up to
					// 1280 gives 28, and anything wider gives 24.
					size = 28;
				}
				else
				{
					size = 24;
				}
			}
			else
			{
				int arDisplayRectValue;
				if (displayRect.Width < displayRect.Height)
				{
					arDisplayRectValue = displayRect.Width;
				}
				else
				{
					arDisplayRectValue = displayRect.Height;
				}
				float canvasValue = arDisplayRectValue;
				if (canvasValue > 0f && canvasValue < 480f)
				{
					size = (float)(size * 480.0 / canvasValue + 0.571);
				}
			}

			// The caller owns the returned Font and must dispose it.
			Font font = new Font(FontFamily.GenericSansSerif, size, FontStyle.Regular);
			GC.KeepAlive(this);
			return font;
		}


		protected void DrawPointMarker(int frameIndex, IRMarker marker, float rotationAngle, Color markerColor, Graphics g, Rectangle rectParent, Size topLevelDrawingSurfaceSize, Rectangle displayRect, TemperatureUnit units, bool forPrinting)
		{
			if (marker.Visible)
			{
				// These sets of coordinates belong for their respective ranges scaled to the display
				// dimensions.
				Rectangle markerRectInSensorCoordinates = marker.GetSensorLocation(frameIndex);
				Size sensorSize = ModelIRSensorSize;
				Point sensorspaceMarkerLocation = new Point(markerRectInSensorCoordinates.Left, markerRectInSensorCoordinates.Top);

				// Fraction of the respective dimension of the sensor plane.
				double relativeX = (double)(float)sensorspaceMarkerLocation.X / sensorSize.Width;
				double relativeY = (double)(float)sensorspaceMarkerLocation.Y / sensorSize.Height;

				int markerDiameter = 5;
				float arDisplayRectValue;
				if (displayRect.Width < displayRect.Height)
				{
					arDisplayRectValue = displayRect.Width;
				}
				else
				{
					arDisplayRectValue = displayRect.Height;
				}
				float canvasValue = arDisplayRectValue;

				if (canvasValue > 0f)
				{
					// The marker grows as the display shrinks. Example: a shorter side of 240
					// gives 480/240*5 = 10. A side of 960 gives 2.5, which truncates to 2.
					markerDiameter = (int)(480.0 / canvasValue * markerDiameter);
				}

				// Only the position is read further on. The 0.05 size has no effect on the
				// alignment lookup.
				RectangleF locationRect = new RectangleF((float)relativeX, (float)relativeY, 0.05f, 0.05f);

				// Scale marker location back up to respective dimension sensor scale. 3rd and 4th parameters get
				// ignored since we only do the marker location, it's a point after all.
				relativeX = rectParent.Width * relativeX;
				relativeY = rectParent.Height * relativeY;

				int r = markerDiameter / 2;
				// One extra pixel on each side of the dot. Example: diameter 10 gives r=5, and a
				// 12x12 box starting at x-6, y-6.
				Rectangle boundingRect = new Rectangle(
					(int)relativeX - r - 1 ,
					(int)relativeY - r - 1,
					markerDiameter + 2, markerDiameter + 2
					);

				// Patron's configuration oriented (e.g. per blu-ray) label alignment.
				ContentAlignment alignment = ContentAlignment.MiddleRight;
				if (null != marker.ConfigData)
				{
					alignment = GetMarkerConfig_ContentAlignment(marker, locationRect, ContentAlignment.TopCenter);
				}

				string sMarkerName = GetMarkerLabelText(frameIndex, marker, units);
				Brush drawingBrushFG = new SolidBrush(Color.FromArgb(255, 64, 64, 64));
				Brush drawingBrushBG = new SolidBrush(markerColor);

				DrawPointMarker_Internal(frameIndex, rotationAngle, alignment, sMarkerName, g, rectParent, topLevelDrawingSurfaceSize, boundingRect, displayRect, drawingBrushFG, drawingBrushBG, forPrinting);

				// Both brushes are created per call and disposed after drawing, to release their
				// GDI+ handles.
				if (null != drawingBrushFG)
				{
					((IDisposable)drawingBrushFG).Dispose();
				}
				if (null != drawingBrushBG)
				{
					((IDisposable)drawingBrushBG).Dispose();
				}
			}
			GC.KeepAlive(this);
		}

		protected void DrawPointMarker(int frameIndex, IRMarker marker, float rotationAngle, Graphics g, Rectangle rectParent, Size topLevelDrawingSurfaceSize, Rectangle displayRect, TemperatureUnit units, bool forPrinting)
		{
			// Reads the colour from the marker config, or white when it is missing, then draws
			// with it.
			Color markerColor = GetMarkerConfig_Color(marker);
			DrawPointMarker(frameIndex, marker, rotationAngle, markerColor, g, rectParent, topLevelDrawingSurfaceSize, displayRect, units, forPrinting);
		}


		#endregion


	}
}
