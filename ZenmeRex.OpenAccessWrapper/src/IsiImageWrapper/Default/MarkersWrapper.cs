/*
 * Turns a markers set into display rows. GetMarkerDetails first averages the delta-T reference
 * marker in the chosen unit, then builds one MarkerDetails per visible marker. Hot, cold,
 * centre-point and centre-box markers are filled from their radiometric data here, with a delta
 * against the reference for centre points. Every other marker goes to GetUserDefinedMarkerDetails
 * with the user-defined markers collection. Values are formatted as text with the unit symbol
 * appended.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;

using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using System;
using System.Collections.Generic;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    internal partial class MarkersWrapper : IMarkersWrapper
    {
        internal MarkersWrapper(IMarkers markers)
        {
            _markers = markers;
        }

        public IMarkers MarkersInstance { get { return _markers; } }

        public List<Marker> Markers => _markers.Markers;

        public List<MarkerDetails> GetMarkerDetails(TEMP_UNIT tempUnit, MarkersCollection userDefinedMarkersCollection)
        {
            List<MarkerDetails> markerDetails = new List<MarkerDetails>();

            Marker referenceMarker = _markers?.DeltaTRefMarker;

            // Without a reference marker the average stays 0.0 and no delta is written.
            double refMarkerAvgTemp = 0.0;

            if (referenceMarker != null)
            {
                // This call is not inside a try block, so a failure reading the reference average
                // propagates out of GetMarkerDetails.
                refMarkerAvgTemp = GetReferenceMarkerAverageTemperature(referenceMarker, tempUnit);
            }

            string tempSymbol = CommonHelperFunctions.GetUnitAbbreviation(tempUnit);

            foreach (var marker in Markers)
            {
                // Hidden markers produce no row, so the result can be shorter than Markers.
                if (marker.Visible)
                {
                    MarkerDetails markerDetail = new MarkerDetails();

                    markerDetail.Name = marker.Name;

                    if (marker is MarkerHot || marker is MarkerCold || marker is MarkerCenterPoint || marker is MarkerCenterBox)
                    {
                        GetStandardMarkerDetails(marker, markerDetail, referenceMarker, refMarkerAvgTemp, tempSymbol, tempUnit);
                    }
                    else
                    {
                        GetUserDefinedMarkerDetails(marker, markerDetail, referenceMarker,
                                       refMarkerAvgTemp, tempSymbol, tempUnit, userDefinedMarkersCollection);
                    }

                    markerDetails.Add(markerDetail);
                }

            }
            return markerDetails;
        }

        private void GetStandardMarkerDetails(Marker marker, MarkerDetails markerDetail, Marker referenceMarker,
                                                          double refMarkerAvgTemp, string tempSymbol, TEMP_UNIT tempUnit)
        {
            try
            {
                // A non-radiometric marker makes this null, and the resulting exception is caught
                // below and logged.
                MarkerRadiometric markerRadiometric = marker as MarkerRadiometric;

                double standardDeviation = markerRadiometric.Stdev;

                // A missing emissivity is shown as 0.00.
                double emissivity = markerRadiometric.Emissivity != null ? Convert.ToDouble(markerRadiometric.Emissivity.Value) : 0.0;

                markerDetail.Emissivity = emissivity.ToString("N2");

                // N2 gives two decimals, so 1.234 becomes 1.23, while the temperatures below use
                // one decimal.
                markerDetail.StDevation = string.Format("{0:N2}", standardDeviation);

                // Stays 0.0 for a unit outside the three cases; then no temperature fields are
                // written and a centre point's delta uses 0.0.
                double? avgTemp = 0.0;

                switch (tempUnit)
                {
                    case TEMP_UNIT.TEMP_UNIT_CELSIUS:
                        {
                            // A null TempRange formats as an empty string, so the field becomes a
                            // space followed by the symbol.
                            markerDetail.Minimum = string.Format("{0:N1}", markerRadiometric.TempRange?.Min.Celsius) + " " + tempSymbol;

                            markerDetail.Maximum = string.Format("{0:N1}", markerRadiometric.TempRange?.Max.Celsius) + " " + tempSymbol;

                            avgTemp = markerRadiometric.AverageTemp?.Celsius;

                            // A missing AverageTemp makes Value throw. The catch logs it, and the
                            // row keeps only the fields set before this line.
                            markerDetail.Average = string.Format("{0:N1}", avgTemp.Value) + " " + tempSymbol;

                            markerDetail.BackgroundTemperarure = markerRadiometric.BackgroundTemp.Celsius.ToString("N1") + " " + tempSymbol;

                            break;
                        }

                    case TEMP_UNIT.TEMP_UNIT_FAHRENHEIT:
                        {
                            markerDetail.Minimum = string.Format("{0:N1}", markerRadiometric.TempRange?.Min.Fahrenheit) + " " + tempSymbol;

                            markerDetail.Maximum = string.Format("{0:N1}", markerRadiometric.TempRange?.Max.Fahrenheit) + " " + tempSymbol;

                            avgTemp = markerRadiometric.AverageTemp?.Fahrenheit;

                            markerDetail.Average = string.Format("{0:N1}", avgTemp.Value) + " " + tempSymbol;

                            markerDetail.BackgroundTemperarure = markerRadiometric.BackgroundTemp.Fahrenheit.ToString("N1") + " " + tempSymbol;

                            break;
                        }

                    case TEMP_UNIT.TEMP_UNIT_KELVIN:
                        {
                            markerDetail.Minimum = string.Format("{0:N1}", markerRadiometric.TempRange?.Min.Kelvin) + " " + tempSymbol;

                            markerDetail.Maximum = string.Format("{0:N1}", markerRadiometric.TempRange?.Max.Kelvin) + " " + tempSymbol;

                            avgTemp = markerRadiometric.AverageTemp?.Kelvin;

                            markerDetail.Average = string.Format("{0:N1}", avgTemp.Value) + " " + tempSymbol;

                            markerDetail.BackgroundTemperarure = markerRadiometric.BackgroundTemp.Kelvin.ToString("N1") + " " + tempSymbol;

                            break;
                        }
                }

                // Only centre-point markers get a delta, and only when a reference marker exists.
                if (referenceMarker != null && marker is MarkerCenterPoint)
                {
                    CalculateDeltaValue(marker, referenceMarker, markerDetail, refMarkerAvgTemp, avgTemp.Value, tempSymbol);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("MarkersWrapper GetStandardMarkerDetails", ex);
            }
        }

        private void CalculateDeltaValue(Marker marker, Marker referenceMarker, MarkerDetails markerDetail, double refMarkerAvgTemp, double avgTemp, string tempSymbol)
        {
            // Markers are matched by name, so any marker sharing the reference's name is labelled
            // Ref. Otherwise the delta is this average minus the reference average: 30.0 - 25.5 =
            // 4.5, written as 4.5 plus a space and the unit symbol.
            if (marker.Name == referenceMarker.Name)
            {
                markerDetail.DeltaT = REF;
            }
            else
            {
                double delTValue = avgTemp - refMarkerAvgTemp;

                markerDetail.DeltaT = delTValue.ToString("N1") + " " + tempSymbol;
            }
        }

        private double GetReferenceMarkerAverageTemperature(Marker marker, TEMP_UNIT tempUnit)
        {
            // Returns 0.0 for a unit outside the three cases. A null AverageTemp makes Value throw
            // InvalidOperationException and a non-radiometric marker throws
            // NullReferenceException, and neither is caught here.
            double? avgTemp = 0.0;

            MarkerRadiometric markerRadiometric = marker as MarkerRadiometric;

            switch (tempUnit)
            {
                case TEMP_UNIT.TEMP_UNIT_CELSIUS:
                    {
                        avgTemp = markerRadiometric.AverageTemp?.Celsius;

                        break;
                    }

                case TEMP_UNIT.TEMP_UNIT_FAHRENHEIT:
                    {
                        avgTemp = markerRadiometric.AverageTemp?.Fahrenheit;

                        break;
                    }

                case TEMP_UNIT.TEMP_UNIT_KELVIN:
                    {
                        avgTemp = markerRadiometric.AverageTemp?.Kelvin;

                        break;
                    }
            }

            return avgTemp.Value;
        }

        /// <summary>
        /// Text placed in DeltaT for the reference marker's own row.
        /// </summary>
        public const string REF = "Ref";

        private IMarkers _markers;

        #region IDisposable

        /// <summary>
        /// Nothing is released; the wrapped markers object is left untouched.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
