/*
 * Gives the image objects typed access to the loader's segments by index. Each call forwards
 * either to the loader's generic segment lookup, to its segment list or to its segment adding
 * path, and keeps no state of its own.
 */
using Selmetra.Thermography.IRData;

namespace Selmetra.Thermography.IS2
{
    // The typed reads of a segment by index the image objects make (the second argument only
    // names the kind).
    internal partial class IS2Loader
    {
        public IPaletteDataContainer GetPaletteDataContainer(int index, IPaletteDataContainer kind) => GetSegmentData<IPaletteDataContainer>(index);
        public IVLData GetVLData(int index, IVLData kind) => GetSegmentData<IVLData>(index);
        public ICalibratedMeasurementPoint GetCalibratedMeasurementPoint(int index, ICalibratedMeasurementPoint kind) => GetSegmentData<ICalibratedMeasurementPoint>(index);
        public ICalibratedMeasurementPointBackup GetCalibratedMeasurementPointBackup(int index, ICalibratedMeasurementPointBackup kind) => GetSegmentData<ICalibratedMeasurementPointBackup>(index);
        public IIRSensorData2 GetIRSensorData2(int index, IIRSensorData2 kind) => GetSegmentData<IIRSensorData2>(index);
        public INemesisCalDataExtension GetNemesisCalDataExtension(int index, INemesisCalDataExtension kind) => GetSegmentData<INemesisCalDataExtension>(index);
        public IVideoData GetVideoData(int index, IVideoData kind) => GetSegmentData<IVideoData>(index);
        public IVideoIRFrameData GetVideoIRFrameData(int index, IVideoIRFrameData kind) => GetSegmentData<IVideoIRFrameData>(index);
        public IFWCSData GetFwcsData(int index, IFWCSData kind) => GetSegmentData<IFWCSData>(index);

        /// <summary>
        /// The as cast gives null when the segment at index is not an ImageColorAlarm, and also
        /// when GetSegment itself returns null.
        /// </summary>
        public ImageColorAlarm GetImageColorAlarm(int index) => GetSegment(index) as ImageColorAlarm;

        /// <summary>
        /// Uses the generic adding path and casts its result. A null return therefore does not by
        /// itself mean err was set: the segment made for type may simply not be an ImageColorAlarm.
        /// </summary>
        public ImageColorAlarm AddImageColorAlarm(SegmentType type, ref int err) => AddDataSegment(type, ref err) as ImageColorAlarm;
    }
}
