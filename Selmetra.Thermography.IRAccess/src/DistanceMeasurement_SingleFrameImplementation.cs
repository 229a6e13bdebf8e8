/*
 * Wraps one DISTANCE_READING protocol buffer message as DistanceMeasurementData. New stores the
 * message, and both properties read it again on every access, so neither caches a result.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace Selmetra.Thermography.IRAccess
{
    public class DistanceMeasurement_SingleFrameImplementation : DistanceMeasurementData
    {
        public static DistanceMeasurement_SingleFrameImplementation New(
            DISTANCE_READING source)
        {
            var retval = new DistanceMeasurement_SingleFrameImplementation();
            retval._source = source;
            return retval;
        }

        private DISTANCE_READING _source;

        /// <summary>
        /// True only when a reading is present and its distance is not NaN and is zero or more. A
        /// null reading, NaN or a value such as -1 all give false.
        /// </summary>
        public bool DistanceMeasurementValid
        {
            get {
                var retval = false;
                if(_source != null)
                {
                    if(float.IsNaN(_source.distanceInMillimeters))
                    {
                        retval = false;
                    }
                    else if (_source.distanceInMillimeters >= 0) retval = true;
                }
                return retval; 
            }
        }

        public double DistanceMeasurementInMillimeters
        {
            get
            {
                double retval = double.NaN;

                // With no reading the NaN default comes back. A negative distance is returned as
                // is, so callers should check DistanceMeasurementValid first.
                if (_source != null)
                { retval = _source.distanceInMillimeters; }

                return retval;
            }
        }
    }
}
