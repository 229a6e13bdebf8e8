/*
 * Draws user-defined thermal markers onto a Graphics surface, builds their temperature labels and
 * disposes the movie object's resources. DrawUserDefinedMarkers walks the marker list by index and
 * hands each point, rectangle, ellipse, line or polygon marker to its drawing routine.
 * DrawPolygonMarker maps the marker's sensor-pixel vertices into the parent rectangle and draws
 * shadowed edges whose width is scaled to the display size. It then asks GetMarkerLabelText for
 * the label and passes it to DrawMarkerText. The label's content is chosen by per-marker config
 * keys that are read as booleans.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.Language;


namespace Selmetra.Thermography.IRAccess1 {
	internal abstract partial class IRMovieObjectISI : PrivatePropertiesContainer, 
		IRMovieObject, IRMovie, INotifyPropertyChanged, IPropertyChangeWatcher,
		EmissivityBGTempTransmission, MarkersCollection, CalibrationInfo, IRImageInfo {

		//
		// Marker drawing
		//

		protected void DrawPolygonMarker(int frameIndex, IRMarker marker, float rotationAngle,
			Graphics g, Rectangle rectParent, Size topLevelDrawingSurfaceSize, Rectangle displayRect, 
			TemperatureUnit units, bool forPrinting) {
			// A hidden marker draws nothing, neither outline nor label.
			if (!marker.Visible) {
				return;
			}

			// Correct marker coordinates because we have different image size as sensor size.
			Size irSensorSize = ModelIRSensorSize;

			// Vertices arrive in IR sensor pixels and are changed in place. Each one is scaled by
			// its fraction of the sensor size into rectParent and rounded to the nearest pixel.
			// For example, sensor width 320, X 160, rectParent X 10 and width 640 gives 10 +
			// floor(640 * 0.5 + 0.5) = 330.
			Point[] adjustedPolygonCoordinates = marker.GetPolygonCoordinates(true);
			if (adjustedPolygonCoordinates.Length > 0) {
				int i = 0;
				do {
					float adjustedX = adjustedPolygonCoordinates[i].X;
					float shiftX = (float)(adjustedX / irSensorSize.Width);
					float adjustedY = adjustedPolygonCoordinates[i].Y;
					float shiftY = (float)(adjustedY / irSensorSize.Height);
					float shiftedXd = (float)Math.Floor(rectParent.Width * shiftX + 0.5);
					shiftX = (float)(rectParent.X + shiftedXd);
					float shiftedYd = (float)Math.Floor(rectParent.Height * shiftY + 0.5);
					shiftY = (float)(rectParent.Y + shiftedYd);
					adjustedPolygonCoordinates[i].X = (int)shiftX;
					adjustedPolygonCoordinates[i].Y = (int)shiftY;
					i++;
				} while (i < adjustedPolygonCoordinates.Length);
			}

			//
			// Find bounding box
			//
			int maxX = (adjustedPolygonCoordinates.Length > 0) ? adjustedPolygonCoordinates[0].X : 0;
			// With no vertices the box collapses to the point (0,0).
			int minX = maxX;
			int maxY = (adjustedPolygonCoordinates.Length > 0) ? adjustedPolygonCoordinates[0].Y : 0;
			int minY = maxY;

			int ctr = 1;
			if (1 < adjustedPolygonCoordinates.Length) {
				do {
					if (minX > adjustedPolygonCoordinates[ctr].X) {
						minX = adjustedPolygonCoordinates[ctr].X;
					}
					else if (maxX < adjustedPolygonCoordinates[ctr].X) {
						maxX = adjustedPolygonCoordinates[ctr].X;
					}

					if (minY > adjustedPolygonCoordinates[ctr].Y) {
						minY = adjustedPolygonCoordinates[ctr].Y;
					}
					else if (maxY < adjustedPolygonCoordinates[ctr].Y) {
						maxY = adjustedPolygonCoordinates[ctr].Y;
					}

					ctr++;
				} while (ctr < adjustedPolygonCoordinates.Length);
			}
			// The box around the mapped vertices anchors the label, and its RectangleF copy is the
			// input for choosing the text alignment.
			Rectangle labelRect = Rectangle.FromLTRB(minX, minY, maxX, maxY);

			RectangleF rectMarker = RectangleF.FromLTRB(minX, minY, maxX, maxY);

			//
			// Setup marker config params
			//
			IConfigDataContainer configData = marker.ConfigData;
			// MiddleRight is passed together with the marker and its box, and the config helper
			// returns the alignment that is used for both line and text.
			ContentAlignment lineAndTextAlignment = GetMarkerConfig_ContentAlignment(marker, rectMarker, ContentAlignment.MiddleRight);

			bool displayMinTemp = true;
			string dispMin = @"DisplayMinOnLabel";
			if ((configData != null) && (GetMarkerConfigIndex(configData, dispMin) >= 0)) {
				// bool.TryParse sets the flag to false when the stored text does not parse, so a
				// malformed value hides the item instead of keeping the true default.
				bool.TryParse(GetMarkerConfigData(configData, dispMin), out displayMinTemp);
			}

			GC.KeepAlive (this);
			bool displayMaxTemp = true;
			string dispMax = @"DisplayMaxOnLabel";
			if ((configData != null) && (GetMarkerConfigIndex(configData, dispMax) >= 0)) {
				bool.TryParse(GetMarkerConfigData(configData, dispMax), out displayMaxTemp);
			}

			GC.KeepAlive (this);
			bool displayAvgTemp = true;
			string dispAvg = @"DisplayAvgOnLabel";
			if ((configData != null) && (GetMarkerConfigIndex(configData, dispAvg) >= 0)) {
				bool.TryParse(GetMarkerConfigData(configData, dispAvg), out displayAvgTemp);
			}

			GC.KeepAlive (this);

			Color color = GetMarkerConfig_Color(marker);

			Color shadowOffsetColor = Color.FromArgb(255, 0, 0, 0);
			
			// Correct marker line width for the zoom factor, which is taken
			// from the smaller dimension of the display region.
			double lineWidth = 1;
			
			// Line width falls as the smaller side of displayRect grows. A 480-pixel side gives
			// 480 / 480 * 1.24 = 1.24, and a 240-pixel side gives 2.48. A zero or negative side
			// keeps width 1, which avoids a division by zero.
			int smallDimension = (displayRect.Width < displayRect.Height ? displayRect.Width : displayRect.Height);
			double zoomFactor = smallDimension;
			if (zoomFactor > 0) {
				lineWidth = 480 / zoomFactor * 1.24;
			}

			// The shadow pen is 3 * 0.75 = 2.25 times the main width, so it is wider than the
			// coloured line.
			Pen markerShadowColor = new Pen(shadowOffsetColor, (float)(lineWidth * 3 * (float).75));		// Shadow color
			Pen markerLineColor = new Pen(color, (float)(lineWidth)); // Main color
			int adjustedPolygonCoordinatesLength = adjustedPolygonCoordinates.Length;
			int adjustedPolygonCoordinatesSwitch = adjustedPolygonCoordinatesLength;
			// Fewer than two vertices draw no outline, and exactly two draw one segment. Three or
			// more draw every consecutive edge and then close the shape.
			switch (adjustedPolygonCoordinatesSwitch) {
				case 0:
				case 1:
					break;
				case 2:
					DrawPolygonLine(g, rotationAngle, markerShadowColor, markerLineColor, 
						adjustedPolygonCoordinates[0], adjustedPolygonCoordinates[1], 1);
					break;
				default: {
					Point last = adjustedPolygonCoordinates[0];
					int ctr1 = 1;
					if (1 < adjustedPolygonCoordinatesLength) {
						do {
							Point item = adjustedPolygonCoordinates[ctr1];
							// Neighbouring vertices can become equal after the rounding in the
							// mapping step, and those zero-length edges are skipped.
							if (last != item) {
								DrawPolygonLine(g, rotationAngle, markerShadowColor, markerLineColor, 
									last, item, 1);
							}
							last = item;
							ctr1 = (ctr1 + 1);
						} while (ctr1 < adjustedPolygonCoordinates.Length);
					}

					// The closing edge joins the last vertex back to the first.
					DrawPolygonLine(g, rotationAngle, markerShadowColor, markerLineColor, 
						adjustedPolygonCoordinates[0], 
						adjustedPolygonCoordinates[adjustedPolygonCoordinates.Length - 1], 
						1);
					break;
				}
			}
			Font lineAndTextFont = GetFont(topLevelDrawingSurfaceSize, displayRect, forPrinting);

			Brush shadowOffsetTextBrush = new SolidBrush(Color.FromArgb(255, 64, 64, 64));
			
			Brush lineAndTextBrush = new SolidBrush(color);

			//
			// Draw marker text
			//
			string _labelLine = GetMarkerLabelText(frameIndex, marker, units);

			// Draw marker text
			// the surface where the text is to be drawn.
			Size displaySurfaceSize = rectParent.Size;
			// Text is placed against labelRect, using the parent surface size (rectParent's size)
			// and displayRect. The text shadow uses a dark grey brush and the text itself uses the
			// marker colour.
			DrawMarkerText(
				rotationAngle, 
				lineAndTextAlignment, 
				lineAndTextFont, 
				_labelLine.ToString(), 
				g, 
				labelRect, 
				displaySurfaceSize, // Parent drawing surface size
				displayRect, // Display region size
				shadowOffsetTextBrush,
				lineAndTextBrush,
				false, 
				forPrinting);

			// The font, both pens and both brushes are created in this method and are disposed
			// once the label has been drawn.
			if (null != lineAndTextFont) { lineAndTextFont.Dispose(); }
			if (null != markerShadowColor) { markerShadowColor.Dispose(); }
			if (null != markerLineColor) { markerLineColor.Dispose(); }
			if (null != lineAndTextBrush) { lineAndTextBrush.Dispose(); }
			if (null != shadowOffsetTextBrush) { shadowOffsetTextBrush.Dispose(); }

			GC.KeepAlive (this);
		}

		/// <summary>
		/// Markers are drawn in index order, so later markers paint over earlier ones. Only point,
		/// rectangle, ellipse, line and polygon types are drawn, and any other type is passed over.
		/// Point markers get their colour looked up here, while the polygon routine reads the
		/// colour itself.
		/// </summary>
		protected void DrawUserDefinedMarkers(
			int frameIndex, float rotationAngle, 
			Graphics g, Rectangle rectParent, 
			Size topLevelDrawingSurfaceSize, Rectangle displayRect,
			TemperatureUnit units, bool forPrinting) {
			int markerCount = GetUserDefinedMarkerCount();
			int ctr = 0;
			// A count of zero or less skips the do-while, which would otherwise run its body once.
			if (0 < markerCount) {
				do {
					IRMarker marker = GetUserDefinedMarkerByIndex(ctr);

					switch (marker.Type) {
						case IR_MARKER_TYPE.IR_MARKER_TYPE_POINT:
							Color color = GetMarkerConfig_Color(marker);
							DrawPointMarker(frameIndex, marker, rotationAngle, color, g, rectParent,
								topLevelDrawingSurfaceSize, displayRect, units, forPrinting);
							break;
						case IR_MARKER_TYPE.IR_MARKER_TYPE_RECTANGLE:
						case IR_MARKER_TYPE.IR_MARKER_TYPE_ELLIPSE:
						case IR_MARKER_TYPE.IR_MARKER_TYPE_LINE: {
																	 DrawRectangleEllipseLineMarker(frameIndex, marker, rotationAngle, g, rectParent,
																		 topLevelDrawingSurfaceSize, displayRect, units, forPrinting);
																 }
							break;
						case IR_MARKER_TYPE.IR_MARKER_TYPE_POLYGON: {
																		DrawPolygonMarker(frameIndex, marker, rotationAngle, g,
																			rectParent, topLevelDrawingSurfaceSize, displayRect, units, forPrinting);
																	}
							break;
					}

					ctr++;
				} while (ctr < markerCount);
			}
		}

		/// <summary>
		/// Builds a multi-line label in which each item ends with a newline. It returns an empty
		/// string when the marker is hidden, has no config data, or has a type not listed in the
		/// switch.
		/// </summary>
		protected string GetMarkerLabelText(int frameIndex, IRMarker marker, TemperatureUnit units) {
			StringBuilder markerLabelText = new StringBuilder(50);

			if (marker.Visible) {
				IR_MARKER_TYPE markerType = marker.Type;
				IConfigDataContainer configData = marker.ConfigData;

				//
				// Build the marker text
				//
				if (null != configData) {
					switch (markerType) {
						case IR_MARKER_TYPE.IR_MARKER_TYPE_AUTOTEMPSPOT:
						case IR_MARKER_TYPE.IR_MARKER_TYPE_HOTSPOT:
						case IR_MARKER_TYPE.IR_MARKER_TYPE_COLDSPOT:
						case IR_MARKER_TYPE.IR_MARKER_TYPE_POINT:
							// Display marker label parameters
							bool displayTempOnLabel = true;
							// Spot-type markers default to temperature on and name off. With both
							// on, the label is the name followed by the average, e.g. "23.4".
							string displayTemp = @"DisplayTempOnLabel";
							if (GetMarkerConfigIndex(configData, displayTemp) >= 0) {
								// As in the polygon drawing, a value that cannot be parsed turns
								// the flag off.
								bool.TryParse(GetMarkerConfigData(configData, displayTemp), out displayTempOnLabel);
							}

							GC.KeepAlive (this);
							bool displayName = false;
							string displayNameOnLabel = @"DisplayNameOnLabel";
							if (GetMarkerConfigIndex(configData, displayNameOnLabel) >= 0) {
								bool.TryParse(GetMarkerConfigData(configData, displayNameOnLabel), out displayName);
							}

							GC.KeepAlive (this);
							if (displayName) {
								string markerName = marker.Name;
								markerLabelText.AppendLine(markerName);
							}
							if (displayTempOnLabel) {
								// Spot types show only the average, with no caption, formatted to
								// one decimal place.
								double avgTemp = marker.GetAvgTemp(frameIndex, units);
								markerLabelText.AppendLine(avgTemp.ToString(@"F1"));
							}
							break;

						case IR_MARKER_TYPE.IR_MARKER_TYPE_BOX_SPOTS:
						case IR_MARKER_TYPE.IR_MARKER_TYPE_RECTANGLE:
						case IR_MARKER_TYPE.IR_MARKER_TYPE_ELLIPSE:
						case IR_MARKER_TYPE.IR_MARKER_TYPE_LINE:
						case IR_MARKER_TYPE.IR_MARKER_TYPE_POLYGON:
							// Display marker label parameters
							bool nameOnLabel = false;
							// Area-type markers default to name off and to max, avg and min all
							// on.
							string nameOnLabelKey = @"DisplayNameOnLabel";
							if (GetMarkerConfigIndex(configData, nameOnLabelKey) >= 0) {
								bool.TryParse(GetMarkerConfigData(configData, nameOnLabelKey), out nameOnLabel);
							}

							GC.KeepAlive (this);
							bool showMinTemp = true;
							string displayMinLabelKey = @"DisplayMinOnLabel";
							if (GetMarkerConfigIndex(configData, displayMinLabelKey) >= 0) {
								bool.TryParse(GetMarkerConfigData(configData, displayMinLabelKey), out showMinTemp);
							}

							GC.KeepAlive (this);
							bool showMaxTemp = true;
							string displayMaxLabelKey = @"DisplayMaxOnLabel";
							if (GetMarkerConfigIndex(configData, displayMaxLabelKey) >= 0) {
								bool.TryParse(GetMarkerConfigData(configData, displayMaxLabelKey), out showMaxTemp);
							}

							GC.KeepAlive (this);
							bool showAvgTemp = true;
							string displayAvgLabelKey = @"DisplayAvgOnLabel";
							if (GetMarkerConfigIndex(configData, displayAvgLabelKey) >= 0) {
								bool.TryParse(GetMarkerConfigData(configData, displayAvgLabelKey), out showAvgTemp);
							}

							GC.KeepAlive (this);
							// Lines appear in a fixed order: name, max, avg, min. Each temperature
							// line is prefixed by its looked-up caption, e.g. "MAX = 37.2".
							if (nameOnLabel) {
								string markerName = marker.Name;
								markerLabelText.AppendLine(markerName);
							}
							if (showMaxTemp) {
								string tempMax = LanguageLookup.GetString("MAX");
								double maxTemp = marker.GetMaxTemp(frameIndex, units);
								markerLabelText.AppendLine(tempMax + " = " + maxTemp.ToString(@"F1"));
							}
							if (showAvgTemp) {
								string tempAvg = LanguageLookup.GetString("AVG");
								double avgTemp = marker.GetAvgTemp(frameIndex, units);
								markerLabelText.AppendLine(tempAvg + " = " + avgTemp.ToString(@"F1"));
							}
							if (showMinTemp) {
								string tempMin = LanguageLookup.GetString("MIN");
								double minTemp = marker.GetMinTemp(frameIndex, units);
								markerLabelText.AppendLine(tempMin + " = " + minTemp.ToString(@"F1"));
							}
							break;
					}
				}
			}
			string buff = markerLabelText.ToString();

			GC.KeepAlive (this);
			return (buff);
		}

		///<summary>
		///
		///Used to allow the *IRMovieObjectBase* family of classes to clean up
		///derived unmanaged resources.  To free these resources, override 
		///this method and call Dispose.  See the <see href="Resource Management Guidelines" />
		///for more details about how to properly use this method.
		///</summary>
		///
		/// <param name="disposing">
		/// Set to *true* when first disposing the derived object to indicate that both
		/// managed and unmanaged resources need to be freed.  Otherwise, set to *false*
		/// (typically from the finalizer) to indicate that *only unmanaged* resources
		/// need to be freed.</param>
		///
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( bool disposing ) {
			// Only the disposing path does any work, and a call with false does nothing. The
			// nested finally blocks make sure _iiFlexCam and _controlImage are each disposed even
			// if ReleaseResources or an earlier Dispose throws.
			if (disposing) {
				try {

					ReleaseResources();
				}
				finally {
					try {
						((IDisposable)_iiFlexCam).Dispose();
					}
					finally {
						try {
							((IDisposable)_controlImage).Dispose();
						}
						finally {
						}
					}
				}
			}
		}

		///<summary>
		///Releases all resources used by the object.
		///</summary>
		public void Dispose() {
			Dispose(true);
			// Finalization is suppressed after the full dispose so that it is not repeated.
			GC.SuppressFinalize(this);
			GC.KeepAlive (this);
		}
	}
}
