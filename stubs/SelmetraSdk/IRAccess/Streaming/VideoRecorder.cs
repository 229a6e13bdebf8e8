// Stand-in for the maker's video recorder (not served): a recording is a file opened at the start
// and closed at the end; the attachment data given to it is written into it. No video is encoded.
using System;
using System.IO;
using Selmetra.Thermography.IRAccess.MatroskaWriter;

namespace Selmetra.Thermography.IRAccess.Streaming
{
    public partial class VideoRecorder
    {
        private FileStream _file;

        public VideoRecorder(VisualLightTrackSettings[] visibleTracks, IRTrackSettings[] irTracks, AudioTrackSettings audioTrack, PeripheralDataTrackSettings auxDataTrack)
        {
            VisibleTracks = visibleTracks;
            IRTracks = irTracks;
            AudioTrack = audioTrack;
            AuxDataTrack = auxDataTrack;
        }

        public VisualLightTrackSettings[] VisibleTracks { get; }
        public IRTrackSettings[] IRTracks { get; }
        public AudioTrackSettings AudioTrack { get; }
        public PeripheralDataTrackSettings AuxDataTrack { get; }
        public bool IsRecording { get; private set; }
        public DateTime StartTime { get; private set; }
        public DateTime StopTime { get; private set; }

        public void StartRecording(string fileName, DateTime startTime)
        {
            _file = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            StartTime = startTime;
            IsRecording = true;
        }

        public void StopRecording(DateTime stopTime)
        {
            StopTime = stopTime;
            IsRecording = false;
        }

        public void WriteAttachmentsData(byte[] attachments)
        {
            if (_file != null && attachments != null)
            {
                _file.Write(attachments, 0, attachments.Length);
            }
        }

        public void CloseMatroskaFile()
        {
            _file?.Dispose();
            _file = null;
        }
    }
}

namespace Selmetra.Thermography.IRAccess.MatroskaWriter
{
    public enum TrackTypeEnum
    {
        VIDEO = 1
    }

    public enum CompressionScheme
    {
        HUFF_LOSSLESS = 0
    }

    public partial class VisualLightTrackSettings
    {
        public VisualLightTrackSettings(int trackNumber, int trackUid, TrackTypeEnum trackType, string codecId, int timecodeScaleMs, int width, int height, int framesPerSecond, float quality)
        {
            TrackNumber = trackNumber;
            TrackType = trackType;
            CodecId = codecId;
            Width = width;
            Height = height;
            FramesPerSecond = framesPerSecond;
        }

        public int TrackNumber { get; }
        public TrackTypeEnum TrackType { get; }
        public string CodecId { get; }
        public int Width { get; }
        public int Height { get; }
        public int FramesPerSecond { get; }
    }

    public partial class IRTrackSettings
    {
        public IRTrackSettings(int trackNumber, int trackUid, TrackTypeEnum trackType, string codecId, int timecodeScaleMs, int width, int height, CompressionScheme compression)
        {
            TrackNumber = trackNumber;
            TrackType = trackType;
            CodecId = codecId;
            Width = width;
            Height = height;
            Compression = compression;
        }

        public int TrackNumber { get; }
        public TrackTypeEnum TrackType { get; }
        public string CodecId { get; }
        public int Width { get; }
        public int Height { get; }
        public CompressionScheme Compression { get; }
    }

    public partial class AudioTrackSettings
    {
    }

    public partial class PeripheralDataTrackSettings
    {
    }
}
