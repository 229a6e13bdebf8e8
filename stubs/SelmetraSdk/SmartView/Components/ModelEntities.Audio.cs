// Stand-in for the maker's SmartView SDK (not served): the audio annotation of an image. The
// annotation is the WAV file imported into it; it plays through the AudioLib player.
using System.IO;
using Selmetra.Thermography.AudioLib;

namespace Selmetra.Thermography.SmartView.Components
{
    public partial interface IAudioAnnotationContainer
    {
        bool HasAudioAnnotation { get; }
        AudioDataStream AudioAnnotationStream { get; }
        AudioPlayer CreateAudioAnnotationPlayer();
        void DropAudioAnnotation();
        void ExportToAudioFile(string fileName);
        void ImportFromAudioFile(string fileName, bool append);
    }
}

namespace Selmetra.Thermography.SmartView.OpenAccessPlugIn
{
    public partial class OANemesisImage
    {
        /// <summary>The WAV file of the annotation, null when the image has none.</summary>
        public string AudioAnnotationFile { get; set; }

        public bool HasAudioAnnotation => AudioAnnotationFile != null;

        public AudioDataStream AudioAnnotationStream => new GladiatorAudioStream(AudioAnnotationFile);

        public AudioPlayer CreateAudioAnnotationPlayer() => new PCMAudioPlayer();

        public void DropAudioAnnotation()
        {
            AudioAnnotationFile = null;
            DurationMs = 0;
        }

        public void ExportToAudioFile(string fileName)
        {
            AudioAnnotationStream.ExportToWaveFile(fileName);
        }

        /// <summary>A stand-in image holds one clip: the imported file replaces it (append is not kept apart).</summary>
        public void ImportFromAudioFile(string fileName, bool append)
        {
            AudioAnnotationFile = fileName;
        }
    }
}
