/*
 * GetMarkerRaster picks a rasterizer by marker type and wraps the resulting block in an iterator.
 * Points and rectangles share one rasterizer. BuildCoordinateRaster turns a path into that raster
 * format. CacheMinMaxAvg walks the iterator over a float temperature map of the overlapped sensor
 * area. It stores the results in fields that describe one frame at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport;
using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IRAccess1
{
    // Where the marker lies on the sensor, the sensor pixels it covers, and the temperature
    // statistics of those pixels (kept in Celsius).
    internal partial class IRMarkerImpl
    {
        /// <summary>The marker's rectangle on the sensor (a point as a rectangle of no size there); widened to at least one pixel when asked.</summary>
        private Rectangle GetPointRectEllipseIRSensorLocation(int frameIndex, bool nonNullArea)
        {
            Rectangle location;
            // Only point, rectangle and ellipse setups are handled; any other setup throws.
            if (_markerSetup is IIRPointMarkerSetup)
                location = new Rectangle(((IIRPointMarkerSetup)_markerSetup).GetPointLocation(), Size.Empty);
            else if (_markerSetup is IIRRectMarkerSetup)
                location = ((IIRRectMarkerSetup)_markerSetup).GetRectLocation();
            else if (_markerSetup is IIREllipseMarkerSetup)
                location = ((IIREllipseMarkerSetup)_markerSetup).GetEllipseLocation();
            else
                throw new InvalidOperationException();
            GC.KeepAlive(this);
            return nonNullArea ? GeometryHelpers.MakeSureRectHasNonNullArea(location) : location;
        }

        private void GetLineIRSensorLocation(ref Point startPoint, ref Point endPoint)
        {
            IIRLineMarkerSetup lineMarkerSetup = _markerSetup as IIRLineMarkerSetup;
            // Throws for any setup that is not a line.
            if (lineMarkerSetup == null)
                throw new InvalidOperationException();
            startPoint = lineMarkerSetup.GetStartLocation();
            endPoint = lineMarkerSetup.GetEndLocation();
        }

        /// <summary>The sensor pixels the marker covers, row by row; null when it lies off the sensor.</summary>
        internal IRasterizedIRMarkerIterator GetMarkerRaster(int frameIndex, out Size sensorSize)
        {
            ThrowIfOrphan();
            // The rasterizer fills this with the bounds of the covered pixels, which the iterator
            // later reports as IRSensorAreaOverlap.
            Rectangle overlap = Rectangle.Empty;
            MemoryBlock raster;
            switch (_markerType)
            {
                case IR_MARKER_TYPE.IR_MARKER_TYPE_LINE:
                    raster = GetRasterizedLineMarkerCoordinates(ref overlap, out sensorSize);
                    break;
                case IR_MARKER_TYPE.IR_MARKER_TYPE_ELLIPSE:
                    raster = GetRasterizedEllipseMarkerCoordinates(ref overlap, out sensorSize);
                    break;
                case IR_MARKER_TYPE.IR_MARKER_TYPE_POLYGON:
                    raster = GetRasterizedPolygonMarkerCoordinates(ref overlap, out sensorSize);
                    break;
                // Point, rectangle and any other type go to the frame-dependent point-or-rect
                // rasterizer.
                default:
                    raster = GetRasterizedPointOrRectMarkerCoordinates(frameIndex, ref overlap, out sensorSize);
                    break;
            }
            // The iterator takes over the block.
            return raster == null ? null : new RasterizedIRMarkerIteratorImpl(raster, overlap);
        }

        /// <summary>
        /// The sensor pixels whose centres lie inside the path or on its outline, in the raster
        /// layout of BuildPointOrRectCoordinateRaster (rows without pixels left out); null when
        /// none does.
        /// </summary>
        private unsafe MemoryBlock BuildCoordinateRaster(GraphicsPath path, ref Rectangle irSensorOverlapArea, out Size sensorSize)
        {
            // A movie marker has no image, so the sensor rectangle comes from the movie object.
            Rectangle sensorRect = (null != _irImg) ? _irImg.GetIRSensorRect() : _IRMovieObject.GetIRSensorRect();
            sensorSize = sensorRect.Size;
            Rectangle bounds = Rectangle.Ceiling(path.GetBounds());
            // The bounds grow by one pixel each way so that outline pixels just outside the fill
            // are tested. They are then cut to the sensor, so every coordinate lies on it.
            bounds.Inflate(1, 1);
            bounds.Intersect(sensorRect);
            var values = new List<short>();
            Rectangle covered = Rectangle.Empty;
            using (Pen pen = new Pen(Color.Black, 1f))
            {
                for (int y = bounds.Top; y < bounds.Bottom; y++)
                {
                    // Each row starts with its y. A row with no columns is removed; otherwise -1
                    // ends it. Example: pixels (4,2), (5,2) and (4,3) give 2,4,5,-1,3,4,-1,
                    // followed by the final -1.
                    int rowStart = values.Count;
                    values.Add((short)y);
                    for (int x = bounds.Left; x < bounds.Right; x++)
                    {
                        // A pixel counts when its centre lies inside the path or on the outline
                        // drawn with the 1-pixel pen.
                        if (path.IsVisible(x + 0.5f, y + 0.5f) || path.IsOutlineVisible(x + 0.5f, y + 0.5f, pen))
                        {
                            values.Add((short)x);
                            Rectangle pixel = new Rectangle(x, y, 1, 1);
                            covered = covered.IsEmpty ? pixel : Rectangle.Union(covered, pixel);
                        }
                    }
                    if (values.Count == rowStart + 1)
                        values.RemoveAt(rowStart);
                    else
                        values.Add(-1);
                }
            }
            irSensorOverlapArea = covered;
            if (covered.IsEmpty)
            {
                GC.KeepAlive(this);
                return null;
            }
            // The closing -1 ends the raster. Each value is a 16-bit short, hence two bytes per
            // entry.
            values.Add(-1);
            MemoryBlock result = MemoryBlock.New((uint)(values.Count * 2));
            short* cursor = (short*)result.GetMemoryPtrDirect();
            foreach (short value in values)
                *cursor++ = value;
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Reads the temperatures of the covered pixels (with the marker's emissivity and
        /// background) and keeps their count, minimum, maximum (with their places), average and
        /// standard deviation for the frame.
        /// </summary>
        private unsafe void CacheMinMaxAvg(int frameIndex)
        {
            // The fields are reset first, so a marker off the sensor leaves NaN statistics and a
            // zero count for this frame.
            _cachedFrameIndex = frameIndex;
            _temperaturePixelCount = 0;
            _cachedMinTempC = double.NaN;
            _cachedMaxTempC = double.NaN;
            _cachedAvgTempC = double.NaN;
            _cachedStdDevC = double.NaN;
            Size sensorSize;
            using (IRasterizedIRMarkerIterator raster = GetMarkerRaster(frameIndex, out sensorSize))
            {
                if (raster == null)
                    return;
                double emissivity = GetEmissivity();
                double bgTempC = GetBackgroundTemp(TemperatureUnit.Celsius);
                double average, stdDev;
                int minIndex, maxIndex;
                // The map covers only the overlap rectangle, is not PIP-scaled, and holds floats
                // because tempsInDoubles is false, which is why it is read through a float
                // pointer. The statistics come only from the raster's pixels, not from the out
                // values.
                IDisposableDataBlock map = (null != _irImg)
                    ? _irImg.GetTempMapOfIRSensor3Ex(frameIndex, false, false, raster.IRSensorAreaOverlap, emissivity, bgTempC, TemperatureUnit.Celsius, out average, out stdDev, out minIndex, out maxIndex)
                    : _IRMovieObject.GetTempMapOfIRSensor3Ex(frameIndex, false, false, raster.IRSensorAreaOverlap, emissivity, bgTempC, TemperatureUnit.Celsius, out average, out stdDev, out minIndex, out maxIndex);
                using (map)
                {
                    float* temps = (float*)map.GetDataPtrDirectCLI();
                    Rectangle mapRect = map.GetAssociatedRectangle();
                    double sum = 0, sumOfSquares = 0, min = double.MaxValue, max = double.MinValue;
                    int row;
                    for (int[] columns = raster.GetFirstRasterLine(out row); columns != null; columns = raster.GetNextRasterLine(ref row))
                    {
                        foreach (int column in columns)
                        {
                            // The index is relative to the map rectangle. Example: a map at
                            // (10,20) with width 5 and the pixel (12,21) give (21-20)*5+(12-10) =
                            // 7.
                            double t = temps[(row - mapRect.Top) * mapRect.Width + (column - mapRect.Left)];
                            if (t < min) { min = t; _cachedMinLoc = new Point(column, row); }
                            if (t > max) { max = t; _cachedMaxLoc = new Point(column, row); }
                            sum += t;
                            sumOfSquares += t * t;
                            _temperaturePixelCount++;
                        }
                    }
                    if (_temperaturePixelCount > 0)
                    {
                        _cachedMinTempC = min;
                        _cachedMaxTempC = max;
                        _cachedAvgTempC = sum / _temperaturePixelCount;
                        // Population deviation from the mean of squares minus the squared mean,
                        // clamped at zero because rounding can make the difference slightly
                        // negative.
                        _cachedStdDevC = Math.Sqrt(Math.Max(0, sumOfSquares / _temperaturePixelCount - _cachedAvgTempC * _cachedAvgTempC));
                    }
                }
            }
            GC.KeepAlive(this);
        }
    }
}
