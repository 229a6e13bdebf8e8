/*
 * Exposes image data: audio annotation support, the infrared and visible reference image lists,
 * and the markers collection.
 */
using System;
using System.Collections.Generic;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    public interface IOANemesisImageWrapper : IDisposable
    {
        bool AreAudioAnnotationsSupported { get; }

        /// <summary>
        /// Reference images are split by spectrum, the same way as in
        /// IReferenceImagesContainerWrapper.
        /// </summary>
        List<IReferenceImage> InfraredReferenceImages { get; }
        List<IReferenceImage> VisibleReferenceImages { get; }
        /// <summary>
        /// To Access info related to markers
        /// </summary>
        MarkersCollection MarkersCollection { get; }
    }
}
