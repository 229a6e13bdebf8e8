/*
 * Reads and replaces the polygon's points, kept in m_Points with their count in m_NumPoints; the
 * getter can return a copy, and the setter stores a copy of its input.
 */
using System.Drawing;

namespace Selmetra.Thermography.IS2
{
    // The polygon's points as the marker objects read and set them (sensor coordinates).
    internal partial class PolygonMarkerSegment
    {
        public virtual Point[] GetPointList(bool clone)
        {
            Point[] points = m_Points.GetPoints();
            return (clone && points != null) ? (Point[])points.Clone() : points;
        }

        public virtual int SetPointList(Point[] points, ushort numPoints, bool sensorLocation)
        {
            Point[] copy = new Point[numPoints];
            // Only the first numPoints entries are copied; Array.Copy throws if points is null or
            // shorter than numPoints.
            System.Array.Copy(points, copy, numPoints);
            m_Points.reset(copy);
            m_NumPoints = numPoints;
            return 0;
        }
    }
}
