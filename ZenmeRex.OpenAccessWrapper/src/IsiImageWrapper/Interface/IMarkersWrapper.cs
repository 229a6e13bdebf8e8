/*
 * Exposes an image's markers both as the library's IMarkers instance and as a list of Marker.
 */
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.ModelEntities.Measurements.Default;
using System;
using System.Collections.Generic;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    public interface IMarkersWrapper : IDisposable
    {
        IMarkers MarkersInstance { get; }
        List<Marker> Markers { get; }
        /// <summary>
        /// Returns MarkerDetails in the requested TEMP_UNIT and also takes a user-defined
        /// MarkersCollection.
        /// </summary>
        List<MarkerDetails> GetMarkerDetails(TEMP_UNIT tempUnit, MarkersCollection userDefinedMarkersCollection);
    }
}
