/*
 * Describes one unit magnitude. The id, symbol, optional key and multiplier are fixed by the
 * constructor through private setters, so they are read-only to other classes. The description is
 * stored on the shared savable base class.
 */
using ZenmeRex.Base.Default;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class MeasurementMagnitude: ZenmeRexSavableModelBase, IMeasurementMagnitude
    {
        public string MeasurementMagnitudeId { get; private set; }
        public short? MeasurementMagnitudeKey { get; private set; }
        public string Symbol { get; private set; }
        /// <summary>
        /// This is nullable, so a missing multiplier stays null rather than becoming zero, and code
        /// that scales values with it must handle that case.
        /// </summary>
        public int? Multiplier { get; private set; }

        /// <summary>
        /// Key and multiplier are optional and default to null when a magnitude has neither.
        /// </summary>
        public MeasurementMagnitude(string measurementMagnitudeId, string description, string symbol, short? measurementMagnitudeKey = null, int? multiplier = null) 
        {
            MeasurementMagnitudeId = measurementMagnitudeId;
            MeasurementMagnitudeKey = measurementMagnitudeKey;
            Description = description;
            Symbol = symbol;
            Multiplier = multiplier;
        }
    }
}
