using System;
using System.Drawing;
using System.IO;
using Catel.IO;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Measurements.Default;
using Marker = Selmetra.Thermography.SmartView.Components.Marker;

namespace ZenmeRex.CloudSyncronizer.BaseEntities.Default
{
    internal partial class ServiceHelperUtils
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
                    ZenmeRexLogger.Logger.LogException("ServiceHelperUtils GetUserDefinedMarkerDetails", ex);
                }
            }
        }

        /// <summary>
        /// The first visible-light picture of the image at its own size, as JPEG bytes; null when
        /// the image has none.
        /// </summary>
        private byte[] GenerateVisibleLightImage(IsiImage isiImage)
        {
            var visibleLightImage = (isiImage as IFusion)?.GetVisibleLightImage(Size.Empty, CropSize.OriginalSize, 0);
            if (visibleLightImage == null)
            {
                return null;
            }
            using (var s = new MemoryStream())
            {
                visibleLightImage.Save(s, System.Drawing.Imaging.ImageFormat.Jpeg);
                return s.ToByteArray();
            }
        }
    }
}
