using System;
using System.IO;
using System.Collections;
using System.Diagnostics;

namespace Selmetra.Thermography.AudioLib
{
    /// <summary>
    /// Implements a container of sound clips object. Allows processing sound clips in a batch
    /// on any kind of a host.
    /// </summary>
    /// 
    /// <remarks>
    /// This class is NOT thread safe.
    /// </remarks>
    public sealed partial class GladiatorSoundClipStorage : IDisposable
    {
        /// <summary>
        /// A default name for a sound clips storage file
        /// </summary>
        public const String DEFAULT_FILE_NAME = "Gladiator.SoundClips";

        /// <summary>
        /// true if storage should be optimized, false otherwise
        /// </summary>
        private bool _optimizeStorage;

        /// <summary>
        /// File information object for persistent sound clips storage
        /// </summary>
        private FileInfo _stgInfo = null;

        /// <summary>
        /// Array of sound clips
        /// </summary>
        private ArrayList _clips = null;

        /// <summary>
        /// A stream that is used to open storage file
        /// </summary>
        private readonly FileStreamGuard _fs;

        #region Public members and properties

        /// <summary>
        /// Number of sound clips in the storage
        /// </summary>
        public int SoundClipsCount
        {
            get { return _clips.Count; }
        }

        /// <summary>
        /// Returns true if sound clip can be added to storage, false otherwise
        /// </summary>
        /// <param name="soundClip">sound clip to check</param>
        /// <returns>true if sound clip can be added to storage, false otherwise</returns>
        public bool CanAddSoundClip(GladiatorAudioStream soundClip)
        {
            if (soundClip == null)
            {
                throw new ArgumentNullException();
            }
          
            // Clearing bit 0 rounds an odd length down to whole 16-bit samples, e.g. 9 bytes
            // become 8 bytes, that is 4 samples.
            long soundClipSize = soundClip.Length & ~1; // trim to make it word-aligned
            // A clip longer than Int16.MaxValue samples (65534 bytes) is refused, as is a clip
            // shorter than one sample.
            if (soundClipSize == 0 || soundClipSize > Int16.MaxValue * 2)
            {
                return false; // empty or too big sound clip
            }

            int soundClipSamples = (int)(soundClipSize / 2);

            int clipEnd;

            if (this.SoundClipsCount > 0)
            {
                // all sound clips should fit into a single 64K allocation unit
                int lastClipIndex = this.SoundClipsCount - 1;

                // The end of the last clip, counted in 16-bit words, includes the header as it is
                // sized for the current number of clips.
                clipEnd = GetClipPositionBytes(lastClipIndex, false) / 2;
            }
            else
            {
                // double check that the header size is correct
                Debug.Assert(
                    GetHeaderSizeBytes(1) == 6
                );

                // An empty storage has a 6-byte header, one 4-byte entry plus the 2-byte count,
                // which is 3 words.
                clipEnd = 6 / 2; // size of the header is fixed size for a single sound clip
            }

            // The whole storage, header and clips together, must fit in UInt16.MaxValue words, so
            // that every word offset fits in 16 bits.
            return ((clipEnd + soundClipSamples <= UInt16.MaxValue));
        }

        /// <summary>
        /// Adds a sound clip to the container
        /// </summary>
        /// <param name="fileName">sound clip file</param>
        /// <param name="maxSoundSampleAmplitude">maximum audio sample amplitude</param>
        /// <returns>true if a sound clip was successfully added, false otherwise.</returns>
        public bool AddSoundClip(
            String fileName,
            Int16 maxSoundSampleAmplitude
        )
        {
            if (fileName == null)
            {
                throw new ArgumentNullException();
            }

            if (fileName.Length == 0)
            {
                throw new ArgumentException();
            }

            bool success = false;

            // The stream is disposed here, whether or not the clip is added.
            using (GladiatorAudioStream soundClip = new GladiatorAudioStream(fileName))
            {
                success = AddSoundClip(soundClip, maxSoundSampleAmplitude);
            }

            return success;
        }

        /// <summary>
        /// Adds a sound clip to the container
        /// </summary>
        /// <param name="soundClip">sound clip stream</param>
        /// <param name="maxSoundSampleAmplitude">maximum audio sample amplitude</param>
        /// <returns>true if a sound clip was successfully added, false otherwise.</returns>
        public bool AddSoundClip(
            GladiatorAudioStream soundClip,
            Int16 maxSoundSampleAmplitude
        )
        {
            if (soundClip == null)
            {
                throw new ArgumentNullException();
            }

            if (!this.CanAddSoundClip(soundClip))
            {
                return false; // no place for this sound clip
            }

            // The size check above uses the raw stream length, but the stored clip is the
            // converted sample array; the two can differ in size.
            Int16[] audioSampes =
               (Int16[]) soundClip.GetHardwareCompatibleAudioData(maxSoundSampleAmplitude, typeof(Int16));

            int audioSamplesCount = audioSampes.Length;
            if (audioSamplesCount <= 0)
            {
                return false; // nothing to add
            }

            // The 8-bit form is used only when optimization is on and the amplitude is at most
            // 128; every sample is then expected to fit in one unsigned byte.
            if (maxSoundSampleAmplitude <= 128 && _optimizeStorage)
            {
                // we can use 8-bit representation in memory for more compact storage

                int byteArrayLength = audioSamplesCount;
                if ((byteArrayLength % 2) != 0)
                {
                    // An odd sample count is padded by one byte, so 8-bit clips stay word-aligned
                    // in the layout, e.g. 5 samples take 6 bytes.
                    ++byteArrayLength; // must be word-aligned
                }
  
                Byte[] audioClipData = new Byte[byteArrayLength];

                for (int i = 0; i < audioSamplesCount; ++i)
                {
                    Debug.Assert(
                        audioSampes[i] >= 0 && audioSampes[i] <= Byte.MaxValue
                    );

                    audioClipData[i] = (Byte)audioSampes[i];
                }

                // now populate the last element
                audioClipData[byteArrayLength - 1] = (Byte)
                    audioSampes[audioSampes.Length - 1];
                
                // now store this clip
                _clips.Add(audioClipData);

                return true;
            }
            
            // use 16-bit representation in memory for now
            _clips.Add(audioSampes);

            return true;
        }

        /// <summary>
        /// Removes a sound clip at the specified index
        /// </summary>
        /// <param name="index">index of a sound clip to remove</param>
        public void RemoveSoundClip(int index)
        {
            // Removing a clip shifts the indices of every later clip down by one, and so moves
            // their positions in the layout.
            _clips.RemoveAt(index);
        }

        /// <summary>
        /// Removes all sound clips stored in the container
        /// </summary>
        public void RemoveAllSoundClips()
        {
            _clips.Clear();
        }
     
        /// <summary>
        /// Retrieves a sound clip at the specific index
        /// </summary>
        /// <param name="index">index of a sound clip to return</param>
        /// <returns>sound clip object</returns>
        public Array GetSoundClipSamples(int index)
        {
            if (index < 0 || index >= _clips.Count)
            {
                // This throws IndexOutOfRangeException and not ArgumentOutOfRangeException.
                throw new IndexOutOfRangeException();
            }

            // The array holds Byte elements for 8-bit clips and Int16 elements for 16-bit clips;
            // callers must check which.
            Array soundClipSamples = (Array) _clips[index];

            return soundClipSamples;
        }

        /// <summary>
        /// Implements a long-running tool command-line tool.
        /// </summary>
        public static int RunTool(String[] cmdLineArgs)
        {
          // do some cmd parsing
          if (cmdLineArgs.Length == 0)
          {
              Console.WriteLine("\r\n\r\nUsage:\r\n");
              Console.WriteLine("\tSoundClipSrorage.exe /out:<clip stg file> [/append] [/amp:<max audio sample amplitude>] [/optimizeStorage] [wavefile1] [wavefile2] ...\r\n\r\n\r\n");
              return -1;
          }

          // default argument values  
          String dstFileName = null;
          FileInfo dstFile = null;
          bool overwrite = true;
          // 2048 is both the default amplitude and the value used whenever /amp: cannot be parsed
          // or lies outside 2..2048.
          short maxAudioSampleAmplitude = 2048;
          ArrayList waveFiles = new ArrayList();
          bool optimizeStorage = false;

          // parse the incoming arguments now
          for (int i = 0; i < cmdLineArgs.Length; ++i)
          {
              // Each option is matched by its prefix, so any argument beginning with a known
              // option name counts as that option.
              if (cmdLineArgs[i].StartsWith(
                  "/out:", StringComparison.InvariantCultureIgnoreCase
                  ))
              {
                  dstFileName = cmdLineArgs[i].Substring(
                      "/out:".Length
                  ).Trim();
              }
              else if (cmdLineArgs[i].StartsWith(
                  "-out:", StringComparison.InvariantCultureIgnoreCase
                  ))
              {
                  dstFileName = cmdLineArgs[i].Substring(
                      "-out:".Length
                  ).Trim();
              }
              else if (
                  cmdLineArgs[i].StartsWith(
                    "/amp:", StringComparison.InvariantCultureIgnoreCase
                  ) ||
                  cmdLineArgs[i].StartsWith(
                    "-amp:", StringComparison.InvariantCultureIgnoreCase
                  )
              )
              {
                  try
                  {
                      // Both option prefixes are five characters long, so cutting at
                      // "-amp:".Length works for /amp: as well.
                      maxAudioSampleAmplitude = Int16.Parse(
                          cmdLineArgs[i].Substring(
                            "-amp:".Length
                          ).Trim()
                      );

                      if (
                          maxAudioSampleAmplitude < 2 ||
                          maxAudioSampleAmplitude > 2048
                        )
                      {
                          throw new ArgumentException();
                      }
                  }
                  catch (Exception)
                  {
                      // use the default
                      maxAudioSampleAmplitude = 2048;
                  }
              }
              else if (
                  cmdLineArgs[i].StartsWith(
                    "/append", StringComparison.InvariantCultureIgnoreCase
                  ) ||
                  cmdLineArgs[i].StartsWith(
                    "-append", StringComparison.InvariantCultureIgnoreCase
                  )
              )
              {
                  overwrite = false;
              }
              else if (
                  cmdLineArgs[i].StartsWith(
                    "/optimizeStorage", StringComparison.InvariantCultureIgnoreCase
                  ) ||
                  cmdLineArgs[i].StartsWith(
                    "-optimizeStorage", StringComparison.InvariantCultureIgnoreCase
                  )
              )
              {
                  optimizeStorage = true;
              }
              else if (
                  !cmdLineArgs[i].StartsWith("/") &&
                  !cmdLineArgs[i].StartsWith("-")
              )
              {
                  // file name to be processed
                  FileInfo waveFile = null;

                  try
                  {
                      waveFile = new FileInfo(cmdLineArgs[i].Trim());
                  }
                  catch (Exception)
                  {
                      Console.WriteLine("WARING: Invalid file name '{0}'", 
                          cmdLineArgs[i]
                      );
                  }

                  if (waveFile != null)
                  {
                      waveFiles.Add(waveFile);
                  }
              }
          }
          
          // see if we have data to process
          if (waveFiles.Count == 0)
          {
              Console.WriteLine("\r\n\r\nPlease specify input wave files\r\n\r\n\r\n");
              return -1;
          }

          // see if output file is valid
          try
          {
              // If /out: was never given, dstFileName is null, FileInfo throws, and the error is
              // reported here.
              dstFile = new FileInfo(dstFileName);
          }
          catch (Exception e)
          {
              Console.WriteLine("\r\n\r\nPlease specify valid sound clips storage file using the '/out:<name>' option. Error: {0}\r\n\r\n\r\n", e.Message);
              return -1;
          }

          // actually call processing
          int soundClipsProcessed = 0;

          try
          {
              if (overwrite)
              {
                  Console.WriteLine("\r\n\r\nStarting processing: Mode [Overwrite], Max audio sample amplitude [{0}]...", 
                      maxAudioSampleAmplitude);
              }
              else
              {
                  Console.WriteLine("\r\n\r\nStarting processing: Mode [Append], Max audio sample amplitude [{0}]...",
                      maxAudioSampleAmplitude);
              }

              Console.Write("Opening sound clip storage file '{0}' ... ", dstFile.FullName);

              // Open the storage file
              using (GladiatorSoundClipStorage clipStg = new GladiatorSoundClipStorage(
                  dstFile.FullName, optimizeStorage 
                  ))
              {
                  Console.WriteLine("Done.");

                  if (overwrite)
                  {
                      Console.Write("Removing existing sound clips... ");

                      // Overwrite mode clears the clips that were loaded, so that Dispose saves
                      // only the new ones.
                      clipStg.RemoveAllSoundClips();

                      Console.WriteLine("Done.");
                  }

                  for (int i = 0; i < waveFiles.Count; ++i)
                  {
                      Console.WriteLine(
                          "Starting processing sound clip file '{0}' ...",
                          ((FileInfo) waveFiles[i]).FullName
                      );

                      // An error on one file is reported, and the remaining files are still
                      // processed.
                      try
                      {
                          if (!clipStg.AddSoundClip(
                              ((FileInfo)waveFiles[i]).FullName, 
                              maxAudioSampleAmplitude
                              ))
                          {
                              Console.WriteLine(
                                  "WARNING: Not enough storage space for the sound clip from file '{0}'. Skipping...",
                                  ((FileInfo)waveFiles[i]).FullName
                              );
                          }
                          else
                          {
                              ++soundClipsProcessed;

                              Console.WriteLine(
                                "Successfully processed sound clip file '{0}'.",
                                ((FileInfo)waveFiles[i]).FullName
                              );
                          }
                      }
                      catch (Exception e)
                      {
                          Console.WriteLine(
                              "Error occurred while processing sound clip file '{0}'. Error: {1}",
                              ((FileInfo)waveFiles[i]).FullName,
                              e.Message
                          );
                      }
                  }
              } // Done accessing sound clips storage file
          }
          catch (Exception e)
          {
              // Errors thrown while saving in Dispose at the end of the using block land here as
              // well, and are reported as a failure to open.
              Console.WriteLine("\r\nFailed to open sound clip storage file '{0}'. Error: {1}\r\n\r\n\r\n", dstFile.FullName, e.Message);
              return -1;
          }

          Console.WriteLine("Closing sound clips storage file");

          Console.WriteLine(
              "Processed {0} sound clips\r\n\r\n\r\n\r\n",
        soundClipsProcessed
          );

          return 0;
        }

        #endregion // end of public members and properties

        #region IDisposable implementation

        /// <summary>
        /// Saves the sound clips and releases all resources used by the storage. After this method has been called on an object,
        /// the object is no longer usable.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose(bool disposing)
        {
            if ( disposing )
            {
              try
              {

                    // Release managed resources
                    if (_clips != null) {
                      Save();

                      _stgInfo = null;
                      _clips = null;
                      _fs.reset(null);
                    }
              }
              finally
              {
                  // The guard is disposed in the finally block, so the file is closed even if Save
                  // throws.
                  _fs.Dispose();

                  GC.KeepAlive( this );
              }
            }
        }

        #endregion // end of IDisposable implementation

        #region Private implementation

        #region Storage layout helpers

        /// <summary>
        /// Retrieves size of the storage file header.
        /// </summary>
        /// <param name="numClips">number of clips in the storage file</param>
        /// <returns>size of the header in bytes</returns>
        private int GetHeaderSizeBytes(int numClips)
        {
            // 2 bytes with number of clips

            // every time we up the number of clips, we need to add up a dword location

            Debug.Assert(
                (numClips > 0)
             );

            // The header is a 2-byte clip count plus one 4-byte entry per clip, e.g. 3 clips take
            // 14 bytes.
            return (numClips * 4) + (2 * 1);
        }

        /// <summary>
        /// Gets clip position in bytes
        /// </summary>
        /// <param name="clipIndex">index of the clip at which position should be determined</param>
        /// <param name="startPos">true to return start position of the clip, false to return end position</param>
        /// <returns>clip position in bytes from the beginning of the storage</returns>
        private int GetClipPositionBytes(int clipIndex, bool startPos)
        {
            Debug.Assert(
                (clipIndex >= 0) &
                (clipIndex < this.SoundClipsCount)
            );

            int numClips = this.SoundClipsCount;

            Debug.Assert(
              numClips > 0
            );

            // The header size depends on the total clip count, so adding a clip moves every clip
            // position by 4 bytes.
            int headerSizeBytes = GetHeaderSizeBytes(numClips);
            int bytePos = 0;

            // add up the sizes of all previous clips in bytes
            for (int i = 0; i < clipIndex; ++i)
            {
                // see if this clip has all samples in 16-bpp format or 8-bpp format

                Byte[] clip8bpp = _clips[i] as Byte[];

                // Any entry that is not a Byte array is taken to be an Int16 array, so only these
                // two element types may be stored in _clips.
                if (clip8bpp != null)
                {
                    // 8-bpp clip storage
                    bytePos = clip8bpp.Length + bytePos;
                }
                else
                {
                    // 16-bpp clip storage
                    Int16[] clip16bpp = _clips[i] as Int16[];

                    bytePos = clip16bpp.Length * 2 + bytePos;
                }
            }

            if (startPos)
            {
                return bytePos + headerSizeBytes;
            }

            // see if this clip has all samples in 16-bpp format or 8-bpp format
            Byte[] clip = _clips[clipIndex] as Byte[];
            if (clip != null)
            {
                // 8bpp clip
                return bytePos + clip.Length + headerSizeBytes;
            }
            
            Int16[] int16clip = _clips[clipIndex] as Int16[];
            // 16bpp clip
            return bytePos + int16clip.Length * 2 + headerSizeBytes;
        }

        /// <summary>
        /// Gets clip position in words
        /// </summary>
        /// <param name="clipIndex">index of the clip at which position should be determined</param>
        /// <param name="startPos">true to return start position of the clip, false to return end position</param>
        /// <returns>clip position in 16 bit words from the beginning of the storage</returns>
        private int GetClipPositionWords(int clipIndex, bool startPos)
        {
            // Byte positions are always even, because the header size is even and 8-bit clips are
            // padded to even lengths, so the shift loses nothing.
            return GetClipPositionBytes(clipIndex, startPos) >> 1; // convert to 16 bit words
        }
        #endregion // end of storage layout helpers

        #endregion // end of private implementation
    }
}
