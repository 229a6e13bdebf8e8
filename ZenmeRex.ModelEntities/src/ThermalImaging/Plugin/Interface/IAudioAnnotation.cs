namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Interface
{
    using System;

    using static AudioAnnotation;

    /// <summary>
    /// Interface for AudioAnnotation
    /// </summary>
    public interface IAudioAnnotation : IDisposable
    {
        /// <summary>
        /// Occurs when on progress changed event is triggered.
        /// </summary>
        event EventHandler<int> OnProgressChanged;

        /// <summary>
        /// Gets or sets the state of the internal control.
        /// </summary>
        /// <value>The state of the internal control.</value>
        InternalState InternalControlState { get; set; }

        /// <summary>
        /// To Play and Pause Audio playback
        /// </summary>
        void PlayPause();

        /// <summary>
        /// Gets the audio duration and position information.
        /// </summary>
        /// <param name="isPlayBack">if set to <c>true</c> [is play back].</param>
        /// <returns>System.String.</returns>
        string GetAudioDurationAndPosInfo(bool isPlayBack);

        /// <summary>
        /// Imports the audio file.
        /// </summary>
        /// <param name="fileName">Audio File name imported.</param>
        void ImportAudioFile(string fileName);

        /// <summary>
        /// Stops the playback.
        /// </summary>
        void StopPlayback();

        /// <summary>
        /// Deletes the audio file.
        /// </summary>
        void DeleteAudioFile();

        /// <summary>
        /// Exports to audio file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        void ExportToAudioFile(string fileName);

        /// <summary>
        /// Gets the duration and position information.
        /// </summary>
        /// <value>The duration and position information.</value>
        string DurationAndPosInfo { get; }

        /// <summary>
        /// Gets the position of the playback.
        /// </summary>
        /// <value>The position of the playback.</value>
        int PlaybackPosition { get; set; }
    }
}
