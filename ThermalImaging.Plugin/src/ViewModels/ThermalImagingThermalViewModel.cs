/*
 * Supplies equality comparers that judge sensor points by X only or by Y only, and markers by Name
 * only. Passing one to a hash-based set or lookup keeps one item per key. Each GetHashCode hashes
 * the same member its Equals compares, so equal items share a hash.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using System.Collections.Generic;

namespace ThermalImaging.Plugin.ViewModels
{
    public class XCompare : IEqualityComparer<SensorTemperaturePoint>
    {
        public bool Equals(SensorTemperaturePoint pointA, SensorTemperaturePoint pointB)
        {
            // Points (3,5) and (3,9) count as equal here because only X is compared.
            return pointA.X == pointB.X;
        }

        public int GetHashCode(SensorTemperaturePoint point)
        {
            return point.X.GetHashCode();
        }
    }

    public class YCompare : IEqualityComparer<SensorTemperaturePoint>
    {
        public bool Equals(SensorTemperaturePoint pointA, SensorTemperaturePoint pointB)
        {
            return pointA.Y == pointB.Y;
        }

        public int GetHashCode(SensorTemperaturePoint point)
        {
            return point.Y.GetHashCode();
        }
    }

    public class MarkerCompare : IEqualityComparer<Marker>
    {
        public bool Equals(Marker markerA, Marker markerB)
        {
            // Two markers with the same Name match even if every other member differs.
            return markerA.Name == markerB.Name;
        }

        public int GetHashCode(Marker marker)
        {
            return marker.Name.GetHashCode();
        }
    }
}
