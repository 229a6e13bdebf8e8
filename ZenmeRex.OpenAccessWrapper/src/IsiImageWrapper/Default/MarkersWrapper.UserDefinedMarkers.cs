using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Measurements.Default;
using System;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    internal partial class MarkersWrapper
    {
        /// <summary>
        /// A user-defined marker (box, ellipse, line, polygon or added point) gets the same fields
        /// as the standard kinds; unlike them, every one gets a Delta T when a reference exists.
        /// </summary>
        private void GetUserDefinedMarkerDetails(Marker marker, MarkerDetails markerDetail, Marker referenceMarker,
            double refMarkerAvgTemp, string tempSymbol, TEMP_UNIT tempUnit, MarkersCollection userDefinedMarkersCollection)
        {
            GetStandardMarkerDetails(marker, markerDetail, referenceMarker, refMarkerAvgTemp, tempSymbol, tempUnit);

            if (referenceMarker != null)
            {
                try
                {
                    CalculateDeltaValue(marker, referenceMarker, markerDetail, refMarkerAvgTemp,
                        GetReferenceMarkerAverageTemperature(marker, tempUnit), tempSymbol);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("MarkersWrapper GetUserDefinedMarkerDetails", ex);
                }
            }
        }
    }
}
