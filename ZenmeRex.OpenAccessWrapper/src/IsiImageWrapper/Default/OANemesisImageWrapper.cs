/*
 * Exposes an OANemesisImage's audio support, reference image lists and markers collection. Every
 * property reads the wrapped image on each access, and the wrapper keeps no state of its own.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using System;
using System.Collections.Generic;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    internal class OANemesisImageWrapper : IOANemesisImageWrapper
    {
        private OANemesisImage _oaNemesisImage;

        internal OANemesisImageWrapper(OANemesisImage oaNemesisImage)
        {
            _oaNemesisImage = oaNemesisImage;
        }

        public bool AreAudioAnnotationsSupported { get { return _oaNemesisImage.AreAudioAnnotationsSupported; } }
        public List<IReferenceImage> InfraredReferenceImages { get { return _oaNemesisImage.InfraredReferenceImages; } }
        public List<IReferenceImage> VisibleReferenceImages { get { return _oaNemesisImage.VisibleReferenceImages; } }
        /// <summary>
        /// Calls GetMarkersCollection on every read, so each read asks the image again.
        /// </summary>
        public MarkersCollection MarkersCollection { get { return _oaNemesisImage.GetMarkersCollection(); } }

        #region IDisposable

        /// <summary>
        /// Nothing is released; the wrapped image is not disposed.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
