/*
 * Disposable exporter for one video measurement, chosen through InitializeData with a measurement
 * detail id and temperature unit. Its frame-based members take frame indices: they render a frame
 * as a BitmapImage, give a frame's time as text, and export frames as AVI, images or temperature
 * data. Markers, date-time stamp and timescale can each be switched on or off for the video and
 * image exports.
 */
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;

namespace ZenmeRex.Services.ExportMeasurement
{
    public interface IExportVideoMeasurement : IDisposable
    {
        int MaximumFrameNumber { get; set; }
        bool CloseOnCancel { get; set; }

        bool InitializeData(string measurementDetailId, TEMP_UNIT tempUnit);

        BitmapImage CreateBitmapImage(int frameIndex);

        string RetrieveFrameIndexTime(int frameIndex);

        /// <summary>
        /// Frame-range exports take start and end frame indices and report progress through a
        /// two-int callback; the individual-frame variants below take an explicit frame list and no
        /// callback.
        /// </summary>
        void ExportIs3ToAvi(int startFrame, int endFrame, string exportPath, bool videoExportIncludeMarkers, bool videoExportIncludeDTStamp,
                            bool videoExportIncludeTimescale, Action<int, int> progressUpdate);

        void ExportAsImage(int startFrame, int endFrame, string exportPath, bool videoExportIncludeMarkers, bool videoExportIncludeDTStamp,
                           bool videoExportIncludeTimescale, string extension, ImageFormat exportFormat, Action<int, int> progressUpdate);

        void ExportAsData(int startFrame, int endFrame, string exportPath, bool isInludeMarker, bool isMarkersOnly, string extension,
                          Action<int, int> progressUpdate);

        void ExportIndividualFramesAsImages(List<int> selectedFrames, string exportPath,
            bool videoExportIncludeMarkers, bool videoExportIncludeDTStamp,
            bool videoExportIncludeTimescale, string extension,
            ImageFormat exportFormat);

        void ExportIndividualFramesAsTemperatureData(List<int> selectedFrames, string exportPath, bool isInludeMarker,
            bool isMarkersOnly, string extension);
    }
}
