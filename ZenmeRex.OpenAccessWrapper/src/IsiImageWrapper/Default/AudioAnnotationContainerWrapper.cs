/*
 * Exposes an image's audio annotation container through IAudioAnnotationContainerWrapper. The raw
 * container, its length in milliseconds and its default export file name are all read live from
 * the wrapped object.
 */
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using static Selmetra.Thermography.SmartView.Interfaces.CameraTypes.CameraType_enum;
namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    internal class AudioAnnotationContainerWrapper : IAudioAnnotationContainerWrapper
    {
        private IAudioAnnotationContainer _audioAnnotationContainer = null;

        internal AudioAnnotationContainerWrapper(IAudioAnnotationContainer audioAnnotationContainer)
        {
            _audioAnnotationContainer = audioAnnotationContainer;
        }
        public IAudioAnnotationContainer AudioAnnotationContainer { get { return _audioAnnotationContainer; } }
        /// <summary>
        /// Read through on each call, so a wrapper built with null, or one already disposed, throws
        /// here. AudioAnnotationContainer would just return null in that case.
        /// </summary>
        public int DurationMs { get { return _audioAnnotationContainer.DurationMs; } }
        public string DefaultAudioAnnotationExportFileName { get { return _audioAnnotationContainer.DefaultAudioAnnotationExportFileName; } }

        public void Dispose()
        {
            // Only drops the reference and does not dispose the underlying container.
            _audioAnnotationContainer = null;
        }
    }
}
