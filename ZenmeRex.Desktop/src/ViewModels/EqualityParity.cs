using System.Collections.Generic;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Comapre the Voltage category with Electrical Measurement category.
    /// </summary>
    public class EqualityParity : IEqualityComparer<MeasurementCategory>
    {
        /// <summary>
        /// Compares the current Voltage category is equal to Electrical Measurement category
        /// </summary>
        /// <param name="x">Voltage category</param>
        /// <param name="y">Electrical measurement category</param>
        /// <returns>True if Voltage equals to Electrical Measurement.Else false.</returns>
        public bool Equals(MeasurementCategory x, MeasurementCategory y)
        {
            // Voltage and ElectricalMeasurement form one equivalence class; all other categories
            // equal only themselves.
            return x == y ||
                   (x == MeasurementCategory.Voltage && y == MeasurementCategory.DiscreteMeasurement) ||
                   (x == MeasurementCategory.DiscreteMeasurement && y == MeasurementCategory.Voltage);
        }
        /// <summary>
        /// Gets the hash code for the Voltage category selected.
        /// </summary>
        /// <param name="obj">Voltage category that is selected.</param>
        /// <returns>Hash Code</returns>
        public int GetHashCode(MeasurementCategory obj)
        {
            // A constant hash is required because equal categories must hash alike; it puts every
            // value in one bucket, so lookups become linear.
            return 1;
        }
    }
}
