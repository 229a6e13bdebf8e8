/*
 * Holds one acoustic measurement's file data and its parts. The file data is local and server
 * paths, a hash, preview bytes, capture mode and version. The parts are child objects for the
 * instrument, LeaQ, PdQ, MecQ, survey, tags, notes, profile, plots and extra data, each typed by
 * an interface. It extends BaseMeasurementDetail and is held by a measurement group, whose Dispose
 * calls this Dispose. Dispose releases the children it names in turn and empties the two lists.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.BaseMeasurementData.Default;
using ZenmeRex.Utils;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementDetail : BaseMeasurementDetail, IAcousticMeasurementDetail
    {
        public FcCloudMeasurement FcCloudMeasurement { get; set; }

        //Shared between entites
        public string ModelName { get; set; }

        public string LocalFilePath { get; set; }

        public byte[] Preview { get; set; }

        public string ServerFilePath { get; set; }

        public string FileHash { get; set; }

        public string CaptureMode { get; set; }

        public string ImageOrVideoPath { get; set; }

        public string Version { get; set; }

        public IAcousticMeasurementInstrument AcousticMeasurementInstrument { get; set; }

        public IAcousticMeasurementLeaQ AcousticMeasurementLeaQ { get; set; }

        public IList<IAcousticMeasurementPhotoNotes> AcousticMeasurementPhotoNotes { get; set; }

        public IAcousticMeasurementSurvey AcousticMeasurementSurvey { get; set; }

        public IAcousticMeasurementTags AcousticMeasurementTags { get; set; }

        public IAcousticMeasurementTextNotes AcousticMeasurementTextNotes { get; set; }

        public IAcousticMeasurementProfile AcousticMeasurementProfile { get; set; }

        public IAcousticMeasurementPdQ AcousticMeasurementPdQ { get; set; }

        public IAcousticMeasurementMiscellaneousData AcousticMeasurementMiscellaneousData { get; set; }

        //Shared between entites
        public string MeasFile { get; set; }

        //Flag to upload file(s) to S3 again if the file was un modified.
        public bool IsS3UploadRequired { get; set; }

        public IList<IAcousticMeasurementPlot> AcousticMeasurementPlots { get; set; }

        public IAcousticMeasurementMecQ AcousticMeasurementMecQ { get; set; }

        /// <summary>
        /// Each child is reached through ?. or a null check, so a partly filled detail can be
        /// disposed without a NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            // Dropping the reference to the array lets its bytes be collected even while this
            // detail is still referenced.
            Preview = null;
            AcousticMeasurementInstrument?.Dispose();
            AcousticMeasurementLeaQ?.Dispose();

            // Each note is disposed before the list is cleared. Null entries are passed over, and
            // an empty list is simply cleared.
            if (AcousticMeasurementPhotoNotes != null)
            {
                foreach (var notes in AcousticMeasurementPhotoNotes)
                {
                    notes?.Dispose();
                }

                // Clearing after disposal leaves the list empty rather than null, so later readers
                // see zero notes instead of disposed ones.
                AcousticMeasurementPhotoNotes.Clear();
            }

            AcousticMeasurementSurvey?.Dispose();
            AcousticMeasurementTags?.Dispose();
            AcousticMeasurementTextNotes?.Dispose();
            AcousticMeasurementProfile?.Dispose();

            if (AcousticMeasurementPlots != null)
            {
                foreach (var plots in AcousticMeasurementPlots)
                {
                    plots?.Dispose();
                }

                AcousticMeasurementPlots.Clear();
            }

            AcousticMeasurementMecQ?.Dispose();
        }
    }
}
