namespace Selmetra.Thermography.AudioLib
{
  /// <summary>
  /// Event arguments for the AudioProgressChangedEventHandler event handler type
  /// </summary>
  public class AudioProgressChangedEventArgs : System.ComponentModel.ProgressChangedEventArgs
  {
    /// <summary>
    /// Position in milliseconds in the audio stream.
    /// </summary>
    private int _progressMilliseconds;

    public AudioProgressChangedEventArgs(
      int progressPercentage,
      int progressMilliseconds,
      object userState
    ) : base(
        progressPercentage,
        userState
    )
    {
      // The milliseconds value is kept as given, alongside the percentage handled by the base
      // class.
      _progressMilliseconds = progressMilliseconds;
    }

    /// <summary>
    /// Position in milliseconds in the audio stream.
    /// </summary>
    public int ProgressMilliseconds
    {
      get
      {
        return _progressMilliseconds;
      }
    }
  }

  /// <summary>
  /// Implements an audio playback control
  /// </summary>
  /// 
  /// <remarks>
  /// This API is NOT thread-safe
  /// 
  /// The audio data source is an AudioDataStream; the playback begins at the current stream
  /// position and proceeds until all remaining audio data has been played.
  /// </remarks>
  public abstract class AudioPlaybackControl
  {
    ///
    /// Confirm that this API object is fully functional
    /// 
    /// 
    /// <remarks>
    /// This method and the object to which it belongs do not throw exceptions
    /// 
    /// Return true if the API object is fully functional and all resources, access rights and hardware necessary 
    /// for its successful operation are available. Otherwise return false.
    /// 
    /// Note that this method does not affect the state of the API object, i.e. it is memory neutral
    /// </remarks>
    public abstract bool IsFunctional { get; }

    /// <summary>
    /// Estimated audio length in milliseconds
    /// </summary>
    /// 
    /// <remarks>
    /// This property does not throw exceptions
    /// </remarks>
    public abstract int EstimatedAudioLengthMs { get; }

    /// <summary>
    /// Retrieves audio length of the audio stream in bytes
    /// </summary>
    /// 
    /// <remarks>
    /// This property does not throw exceptions
    /// </remarks>
    public abstract int AudioLengthBytes { get; }

    /// <summary>
    /// Approximate playback position in milliseconds
    /// </summary>
    /// 
    /// <remarks>
    /// This property does not throw exceptions
    /// </remarks>
    public abstract int ApproximateAudioPositionMs { get; }

    /// <summary>
    /// Approximate audio position in the audio stream in bytes
    /// </summary>
    /// 
    /// <remarks>
    /// This property does not throw exceptions
    /// </remarks>
    public abstract int ApproximateAudioPositionBytes { get; }

    /// <summary>
    /// Pauses playback
    /// </summary>
    /// 
    /// <remarks>
    /// Return true if audio data was in play and is now paused
    /// 
    /// Return false if playback has already stopped or there is no playback 
    /// in progress to pause
    /// 
    /// This method does not affect the context of the audio playback API object
    /// except for pausing playback
    /// 
    /// This method does not throw exceptions
    /// </remarks>
    public abstract bool Pause();

    /// <summary>
    /// Resumes playback
    /// </summary>
    /// 
    /// <remarks>
    /// Return true if there is audio data present to playback and it is paused
    /// 
    /// Return false otherwise; this
    /// method does not affect the state of the context of the playback API or its
    /// underlying object in case of a failure.
    /// 
    /// If an error occurs while performing this operation, an AudioException
    /// exception object is thrown.
    /// 
    /// Note that it is necessary and sufficient for the audio playback control API object to
    /// be functional for this operation to execute; SetAudioDataSource need not be called
    /// </remarks>
    public abstract bool Resume();

    /// <summary>
    /// Stops playback
    /// </summary>
    /// 
    /// <remarks>
    /// This method does nothing and returns true if there is no audio data being 
    /// currently played for any reason
    /// 
    /// Stop playback
    /// 
    /// This method blocks until playback has been stopped; upon return of this method, the
    /// audio data has either been fully played or playback has been stopped at a specific 
    /// position in the audio stream
    /// 
    /// This method may fire an AudioProgressChanged event if it has been stopped at a specific
    /// position in the audio stream.
    /// 
    /// Return true on success, false on failure. This method does not affect the 
    /// state of the context of the playback API or its underlying object in case
    /// of a failure.
    /// 
    /// Note that the playback is stopped at exactly the same place where it was paused
    /// 
    /// Note that this method does not throw exceptions
    /// </remarks>
    public abstract bool Stop();

    /// <summary>
    /// Adjusts the playback position by the specified amount in milliseconds
    /// </summary>
    /// 
    /// <param name="numMs">if positionIsAbsolute is true, positive or zero number of milliseconds from the
    /// start of the stream; otherwise offset in milliseconds from the current position in the stream.
    /// In the latter case a negative number shifts the play position toward the start of the stream</param>
    /// <param name="positionIsAbsolute">true if specified playback position is absolute from the beginning of the stream,
    /// false if it is relative to the current playback position in the stream</param>
    /// <returns>resulting playback position</returns>
    /// 
    /// <remarks>
    /// 
    /// If an error occurs while performing this operation, an AudioException
    /// exception object is thrown
    /// 
    /// If playback is currently in progress or paused, it will NOT be stopped and the playback
    /// will continue from that specific position. When this operation takes place while playback
    /// is in progress, this method may throw an AudioException exception if the clip
    /// has already been closed or this stream otherwise cannot be played (per ChangeStreamType
    /// rules)
    /// 
    /// This method will snap the playback position to a milisecond
    /// boundary, i.e. the playback will always begin at a specific millisecond boundary
    /// </remarks>
    public abstract int AdjustAudioPositionMs(
        int numMs,
        bool positionIsAbsolute
    );

    /// <summary>
    /// Adjusts the playback position by the specified amount in bytes
    /// </summary>
    /// 
    /// <param name="numBytes">if positionIsAbsolute is true, positive or zero number of bytes from the
    /// start of the stream; otherwise offset in bytes from the current position in the stream.
    /// In the latter case a negative number shifts the play position toward the start of the stream</param>
    /// <param name="positionIsAbsolute">true if specified playback position is absolute from the beginning of the stream,
    /// false if it is relative to the current playback position in the stream</param>
    /// <returns>resulting playback position</returns>
    /// 
    /// <remarks>
    /// This method will snap the playback position to audio frame boundary
    /// 
    /// If playback is currently in progress or paused, it will NOT be stopped and the playback
    /// will continue from that specific position. When this operation takes place while playback
    /// is in progress, this method may throw an AudioException exception if the clip
    /// has already been closed or this stream otherwise cannot be played (per ChangeStreamType
    /// rules)
    /// 
    /// If an error occurs while performing this operation, an AudioException
    /// exception object is thrown
    /// </remarks>
    public abstract int AdjustAudioPositionBytes(
        int numBytes,
        bool positionIsAbsolute
    );
  }
}
