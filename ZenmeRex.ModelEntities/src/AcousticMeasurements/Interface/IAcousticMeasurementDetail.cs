/*
 * Central record of one acoustic measurement: it extends the base measurement detail and base data
 * contracts, and holds file locations, a preview image and one reference or list for each kind of
 * sub-record. Child records such as photo notes, text notes, tags, survey, plots and the LeaQ
 * entry carry an AcousticMeasurementDetailId that points back to this record.
 */
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementDetail : IBaseMeasurementDetail, IZenmeRexBaseData, IDisposable
    {
        FcCloudMeasurement FcCloudMeasurement { get; set; }
        string ModelName { get; set; }
        string LocalFilePath { get; set; }
        byte[] Preview { get; set; }
        string ServerFilePath { get; set; }
        string FileHash { get; set; }

        string CaptureMode { get; set; }
        string ImageOrVideoPath { get; set; }

        string Version { get; set; }
        IAcousticMeasurementInstrument AcousticMeasurementInstrument { get; set; }
        IAcousticMeasurementLeaQ AcousticMeasurementLeaQ { get; set; }
        /// <summary>
        /// Photo notes and plots are the two lists here, so a detail can hold several of each;
        /// every other sub-record is a single reference.
        /// </summary>
        IList<IAcousticMeasurementPhotoNotes> AcousticMeasurementPhotoNotes { get; set; }
        IAcousticMeasurementSurvey AcousticMeasurementSurvey { get; set; }
        IAcousticMeasurementTags AcousticMeasurementTags { get; set; }
        IAcousticMeasurementTextNotes AcousticMeasurementTextNotes { get; set; }
        IAcousticMeasurementProfile AcousticMeasurementProfile { get; set; }
        IAcousticMeasurementPdQ AcousticMeasurementPdQ { get; set; }
        IAcousticMeasurementMiscellaneousData AcousticMeasurementMiscellaneousData { get; set; }

        string MeasFile { get; set; }
        bool IsS3UploadRequired { get; set; }

        IList<IAcousticMeasurementPlot> AcousticMeasurementPlots { get; set; }
        /// <summary>
        /// MecQ sits with LeaQ and PdQ as the third type built on
        /// IAcousticMeasurementBaseLeakQInfo.
        /// </summary>
        IAcousticMeasurementMecQ AcousticMeasurementMecQ { get; set; }


    }
}
