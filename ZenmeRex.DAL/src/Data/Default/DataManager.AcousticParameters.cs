using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.CnxModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.Utils;
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
#if ANDROID
#else
#endif
using Models = global::ZenmeRex.ModelEntities.CnxModelEntities.Interface;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataManager : IDataManager
    {
        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
            "SP1600:ElementsMustBeDocumented",
            Justification = "Documentation is generated elsewhere")]
        private void AddAcousticMeasurementTagParams(DbCommand query,
                                                     IAcousticMeasurementTags acousticMeasurementTags)
        {
            query.Parameters.Add(new SQLiteParameter("@TagId", acousticMeasurementTags.TagId));
            query.Parameters.Add(new SQLiteParameter("@GasType", acousticMeasurementTags.GasType));
            query.Parameters.Add(new SQLiteParameter("@LeakType", acousticMeasurementTags.LeakType));
            query.Parameters.Add(new SQLiteParameter("@Location", acousticMeasurementTags.Location));
            query.Parameters.Add(new SQLiteParameter("@Pressure", acousticMeasurementTags.Pressure));
            query.Parameters.Add(new SQLiteParameter("@PressureUnit", acousticMeasurementTags.PressureUnit));
            query.Parameters.Add(new SQLiteParameter("@ManualLeakType", acousticMeasurementTags.ManualLeakType));
            query.Parameters.Add(new SQLiteParameter("@ManualGasType", acousticMeasurementTags.ManualGasType));
            query.Parameters.Add(new SQLiteParameter("@AssetCalibrationStatus", acousticMeasurementTags.AssetCalibrationStatus));
            query.Parameters.Add(new SQLiteParameter("@ActionRequired", acousticMeasurementTags.ActionRequired));
            query.Parameters.Add(new SQLiteParameter("@ActionPriority", acousticMeasurementTags.ActionPriority));
            query.Parameters.Add(new SQLiteParameter("@ActionNotes", acousticMeasurementTags.ActionNotes));

            //Passing Asset Details
            IAcousticMeasurementGeneralTags acousticMeasurementGeneralTags =
                acousticMeasurementTags.AcousticMeasurementGeneralTags;
            query.Parameters.Add(new SQLiteParameter("@AssetId", acousticMeasurementGeneralTags.AssetId));
            query.Parameters.Add(new SQLiteParameter("@AssetName", acousticMeasurementGeneralTags.AssetName));
            query.Parameters.Add(new SQLiteParameter("@AssetType", acousticMeasurementGeneralTags.AssetType));
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
            "SP1600:ElementsMustBeDocumented",
            Justification = "Documentation is generated elsewhere")]
        private void AddAcousticMeasurementElectricalTagParams(DbCommand query,
                                                               IAcousticMeasurementElectricalTags acousticMeasurementElectricalTags)
        {
            query.Parameters.Add(new SQLiteParameter("@ElectricalTagsId", acousticMeasurementElectricalTags.ElectricalTagsId));
            query.Parameters.Add(new SQLiteParameter("@AmbientTemperature", acousticMeasurementElectricalTags.AmbientTemperature));
            query.Parameters.Add(new SQLiteParameter("@DischargeType", acousticMeasurementElectricalTags.DischargeType));
            query.Parameters.Add(new SQLiteParameter("@RelativeHumidity", acousticMeasurementElectricalTags.RelativeHumidity));
            query.Parameters.Add(new SQLiteParameter("@Voltage", acousticMeasurementElectricalTags.Voltage));
            query.Parameters.Add(new SQLiteParameter("@WeatherNote", acousticMeasurementElectricalTags.WeatherNote));
            query.Parameters.Add(new SQLiteParameter("@ManualDischargeType", acousticMeasurementElectricalTags.ManualDischargeType));
            query.Parameters.Add(new SQLiteParameter("@Frequency", acousticMeasurementElectricalTags.Frequency));
            query.Parameters.Add(new SQLiteParameter("@TemperatureUnit", acousticMeasurementElectricalTags.TemperatureUnit));
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
            "SP1600:ElementsMustBeDocumented",
            Justification = "Documentation is generated elsewhere")]
        private void AddAcousticMeasurementMechanicalTagParams(DbCommand query,
                                                               IAcousticMeasurementMechanicalTags acousticMeasurementMechanicalTags)
        {
            query.Parameters.Add(new SQLiteParameter("@MechanicalTagsId", acousticMeasurementMechanicalTags.MechanicalTagsId));
            query.Parameters.Add(new SQLiteParameter("@BaseRotationalFrequency", acousticMeasurementMechanicalTags.BaseRotationalFrequency));
            query.Parameters.Add(new SQLiteParameter("@MechanicalComponent", acousticMeasurementMechanicalTags.MechanicalComponent));
            query.Parameters.Add(new SQLiteParameter("@Severity", acousticMeasurementMechanicalTags.Severity));
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
            "SP1600:ElementsMustBeDocumented",
            Justification = "Documentation is generated elsewhere")]
        private void AddAcousticMeasurementSurveyParams(DbCommand query,
                                                        IAcousticMeasurementSurvey acousticMeasurementSurvey)
        {
            query.Parameters.Add(new SQLiteParameter("@SurveyId", acousticMeasurementSurvey.SurveyId));
            query.Parameters.Add(new SQLiteParameter("@SurveyName", acousticMeasurementSurvey.SurveyName));
            query.Parameters.Add(new SQLiteParameter("@MeasurementName", acousticMeasurementSurvey.MeasurementName));
            query.Parameters.Add(new SQLiteParameter("@SurveyDate", acousticMeasurementSurvey.SurveyDate));
            query.Parameters.Add(new SQLiteParameter("@SequenceNumber", acousticMeasurementSurvey.SequenceNumber));
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
            "SP1600:ElementsMustBeDocumented",
            Justification = "Documentation is generated elsewhere")]
        private void AddAcousticMeasurementPhotoNotesParams(DbCommand query,
                                                            IAcousticMeasurementPhotoNotes acousticMeasurementPhotoNotes,
                                                            IAcousticMeasurementDetail acousticMeasurementDetail)
        {
            query.Parameters.Add(new SQLiteParameter("@PhotoNoteId", acousticMeasurementPhotoNotes.PhotoNoteId));
            query.Parameters.Add(new SQLiteParameter("@PhotoNoteName", acousticMeasurementPhotoNotes.PhotoNoteName));
            query.Parameters.Add(new SQLiteParameter("@PhotoNotePath", acousticMeasurementPhotoNotes.PhotoNotePath));
            query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", acousticMeasurementDetail.MeasurementDetailId));
            query.Parameters.Add(new SQLiteParameter("@ModifiedDate", acousticMeasurementPhotoNotes.ModifiedDate));
            query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", acousticMeasurementPhotoNotes.ObjectStatusId));
            query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)acousticMeasurementPhotoNotes.DataStatus));
            query.Parameters.Add(new SQLiteParameter("@CreatedDate", acousticMeasurementPhotoNotes.CreatedDate));
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
            "SP1600:ElementsMustBeDocumented",
            Justification = "Documentation is generated elsewhere")]
        private void AddAcousticMeasurementPlotParams(DbCommand query,
                                                        IAcousticMeasurementPlot acousticMeasurementPlot,
                                                        IAcousticMeasurementDetail acousticMeasurementDetail)
        {
            query.Parameters.Add(new SQLiteParameter("@PlotId", acousticMeasurementPlot.PlotId));
            query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", acousticMeasurementDetail.MeasurementDetailId));
            query.Parameters.Add(new SQLiteParameter("@PrpdImageName", acousticMeasurementPlot.PrpdImageName));
            query.Parameters.Add(new SQLiteParameter("@PrpdImagePath", acousticMeasurementPlot.PrpdImagePath));
            query.Parameters.Add(new SQLiteParameter("@PrpdCsvName", acousticMeasurementPlot.PrpdCsvName));
            query.Parameters.Add(new SQLiteParameter("@PrpdCsvPath", acousticMeasurementPlot.PrpdCsvPath));
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
           "SP1600:ElementsMustBeDocumented",
           Justification = "Documentation is generated elsewhere")]
        private void AddAcousticMeasurementLeaQParams(DbCommand query,
                                                      IAcousticMeasurementLeaQ acousticMeasurementLeaQ)
        {
            query.Parameters.Add(new SQLiteParameter("@LeaQId", acousticMeasurementLeaQ.Id));
            query.Parameters.Add(new SQLiteParameter("@DistanceToSource", acousticMeasurementLeaQ.DistanceToSource));
            query.Parameters.Add(new SQLiteParameter("@NormalisationDistance", acousticMeasurementLeaQ.NormalisationDistance));
            query.Parameters.Add(new SQLiteParameter("@DistanceVariance", acousticMeasurementLeaQ.DistanceVariance));
            query.Parameters.Add(new SQLiteParameter("@DistanceUnit", acousticMeasurementLeaQ.DistanceUnit));
            query.Parameters.Add(new SQLiteParameter("@SoundPressurelevelAtSource", acousticMeasurementLeaQ.SoundPressurelevelAtSource));
            query.Parameters.Add(new SQLiteParameter("@SoundPressurelevelAtSensor", acousticMeasurementLeaQ.SoundPressurelevelAtSensor));
            query.Parameters.Add(new SQLiteParameter("@SoundPressureLevelUnit", acousticMeasurementLeaQ.SoundPressureLevelUnit));
            query.Parameters.Add(new SQLiteParameter("@OptimizationFrequencyBand", acousticMeasurementLeaQ.OptimizationFrequencyBand));
            query.Parameters.Add(new SQLiteParameter("@OptimizationFrequencyUnit", acousticMeasurementLeaQ.OptimizationFrequencyUnit));
            query.Parameters.Add(new SQLiteParameter("@LeakqScaleAtSource", acousticMeasurementLeaQ.LeakqScaleAtSource));
            query.Parameters.Add(new SQLiteParameter("@ManualDistance", acousticMeasurementLeaQ.ManualDistance));
            query.Parameters.Add(new SQLiteParameter("@LeakRateAtSource", acousticMeasurementLeaQ.LeakRateAtSource));
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
           "SP1600:ElementsMustBeDocumented",
           Justification = "Documentation is generated elsewhere")]
        private void AddAcousticMeasurementPdQParams(DbCommand query,
                                                     IAcousticMeasurementPdQ acousticMeasurementPdQ)
        {
            query.Parameters.Add(new SQLiteParameter("@PdQId", acousticMeasurementPdQ.Id));
            query.Parameters.Add(new SQLiteParameter("@DistanceToSource", acousticMeasurementPdQ.DistanceToSource));
            query.Parameters.Add(new SQLiteParameter("@NormalisationDistance", acousticMeasurementPdQ.NormalisationDistance));
            query.Parameters.Add(new SQLiteParameter("@DistanceVariance", acousticMeasurementPdQ.DistanceVariance));
            query.Parameters.Add(new SQLiteParameter("@DistanceUnit", acousticMeasurementPdQ.DistanceUnit));
            query.Parameters.Add(new SQLiteParameter("@SoundPressurelevelAtSource", acousticMeasurementPdQ.SoundPressurelevelAtSource));
            query.Parameters.Add(new SQLiteParameter("@SoundPressurelevelAtSensor", acousticMeasurementPdQ.SoundPressurelevelAtSensor));
            query.Parameters.Add(new SQLiteParameter("@SoundPressureLevelUnit", acousticMeasurementPdQ.SoundPressureLevelUnit));
            query.Parameters.Add(new SQLiteParameter("@DischargePulsesPerMinute", acousticMeasurementPdQ.DischargePulsesPerMinute));
            query.Parameters.Add(new SQLiteParameter("@ManualDistance", acousticMeasurementPdQ.ManualDistance));
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
           "SP1600:ElementsMustBeDocumented",
           Justification = "Documentation is generated elsewhere")]
        private void AddAcousticMeasurementMecQParams(DbCommand query,
                                                      IAcousticMeasurementMecQ acousticMeasurementMecQ)
        {
            query.Parameters.Add(new SQLiteParameter("@MecQId", acousticMeasurementMecQ.Id));
            query.Parameters.Add(new SQLiteParameter("@DistanceToSource", acousticMeasurementMecQ.DistanceToSource));
            query.Parameters.Add(new SQLiteParameter("@DistanceUnit", acousticMeasurementMecQ.DistanceUnit));
            query.Parameters.Add(new SQLiteParameter("@DistanceVariance", acousticMeasurementMecQ.DistanceVariance));
            query.Parameters.Add(new SQLiteParameter("@FrequencyPeaks", acousticMeasurementMecQ.FrequencyPeaks));
            query.Parameters.Add(new SQLiteParameter("@NormalisationDistance", acousticMeasurementMecQ.NormalisationDistance));
            query.Parameters.Add(new SQLiteParameter("@SoundSourcesFrequencyPeakUnit", acousticMeasurementMecQ.SoundSourcesFrequencyPeakUnit));
            query.Parameters.Add(new SQLiteParameter("@SoundSourcesSoundPressureLevelUnit", acousticMeasurementMecQ.SoundSourcesSoundPressureLevelUnit));
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
            "SP1600:ElementsMustBeDocumented",
            Justification = "Documentation is generated elsewhere")]
        private void AddAcousticMeasurementPdQDischargeTypeLikelyhoodParams(DbCommand query,
                                                                            IAcousticMeasurementPdQ acousticMeasurementPdQ)
        {
            query.Parameters.Add(new SQLiteParameter("@PdQDischargeTypeLikelyhoodId", acousticMeasurementPdQ.AcousticMeasurementPdQDischargeTypeLikelyhood.PdQDischargeTypeLikelyhoodId));
            query.Parameters.Add(new SQLiteParameter("@PdQId", acousticMeasurementPdQ.Id));
            query.Parameters.Add(new SQLiteParameter("@DischargeTypeExternal", acousticMeasurementPdQ.AcousticMeasurementPdQDischargeTypeLikelyhood.DischargeTypeExternal));
            query.Parameters.Add(new SQLiteParameter("@DischargeTypeInternal", acousticMeasurementPdQ.AcousticMeasurementPdQDischargeTypeLikelyhood.DischargeTypeInternal));
            query.Parameters.Add(new SQLiteParameter("@DischargeTypeOther", acousticMeasurementPdQ.AcousticMeasurementPdQDischargeTypeLikelyhood.DischargeTypeOther));
            query.Parameters.Add(new SQLiteParameter("@DischargeTypeTracking", acousticMeasurementPdQ.AcousticMeasurementPdQDischargeTypeLikelyhood.DischargeTypeTracking));
            query.Parameters.Add(new SQLiteParameter("@DischargeTypeCorona", acousticMeasurementPdQ.AcousticMeasurementPdQDischargeTypeLikelyhood.DischargeTypeCorona));
            query.Parameters.Add(new SQLiteParameter("@DischargeTypeFloating", acousticMeasurementPdQ.AcousticMeasurementPdQDischargeTypeLikelyhood.DischargeTypeFloating));
            query.Parameters.Add(new SQLiteParameter("@DischargeTypeSurface", acousticMeasurementPdQ.AcousticMeasurementPdQDischargeTypeLikelyhood.DischargeTypeSurface));
        }

        private void AddAcousticMeasurementInstrumentParams(DbCommand query, IAcousticMeasurementInstrument acousticMeasurementInstrument)
        {
            query.Parameters.Add(new SQLiteParameter("@InstrumentId", acousticMeasurementInstrument.InstrumentId));
            query.Parameters.Add(new SQLiteParameter("@FirmwareVersion", acousticMeasurementInstrument.FirmwareVersion));
            query.Parameters.Add(new SQLiteParameter("@sensorHeadChannelCount", acousticMeasurementInstrument.sensorHeadChannelCount));
            query.Parameters.Add(new SQLiteParameter("@sensorHeadSerialNumber", acousticMeasurementInstrument.sensorHeadSerialNumber));
            query.Parameters.Add(new SQLiteParameter("@sensorHeadType", acousticMeasurementInstrument.sensorHeadType));
            query.Parameters.Add(new SQLiteParameter("@sensorHeadVersion", acousticMeasurementInstrument.sensorHeadVersion));
            query.Parameters.Add(new SQLiteParameter("@serialNumber", acousticMeasurementInstrument.serialNumber));
            query.Parameters.Add(new SQLiteParameter("@InterposerVersion", acousticMeasurementInstrument.InterposerVersion));
            query.Parameters.Add(new SQLiteParameter("@FpgaVersion", acousticMeasurementInstrument.FpgaVersion));
            query.Parameters.Add(new SQLiteParameter("@MaxFrequency", acousticMeasurementInstrument.MaxFrequency));
            query.Parameters.Add(new SQLiteParameter("@MinFrequency", acousticMeasurementInstrument.MinFrequency));
            query.Parameters.Add(new SQLiteParameter("@SampleRate", acousticMeasurementInstrument.SampleRate));
            query.Parameters.Add(new SQLiteParameter("@UiVersion", acousticMeasurementInstrument.UiVersion));
            query.Parameters.Add(new SQLiteParameter("@WindowSize", acousticMeasurementInstrument.WindowSize));
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
            "SP1600:ElementsMustBeDocumented",
            Justification = "Documentation is generated elsewhere")]
        private void AddAcousticMeasurementDetailParams(DbCommand query,
                                                        IAcousticMeasurementDetail acousticMeasurementDetail)
        {
            query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", acousticMeasurementDetail.MeasurementDetailId));
            query.Parameters.Add(new SQLiteParameter("@ModelName", acousticMeasurementDetail.ModelName));
            query.Parameters.Add(new SQLiteParameter("@Preview", acousticMeasurementDetail.Preview));
            query.Parameters.Add(new SQLiteParameter("@ServerFilePath", acousticMeasurementDetail.ServerFilePath));
            query.Parameters.Add(new SQLiteParameter("@FileHash", acousticMeasurementDetail.FileHash));
            query.Parameters.Add(new SQLiteParameter("@captureMode", acousticMeasurementDetail.CaptureMode));
            query.Parameters.Add(new SQLiteParameter("@ImageOrVideoPath", acousticMeasurementDetail.ImageOrVideoPath));
            query.Parameters.Add(new SQLiteParameter("@version", acousticMeasurementDetail.Version));
            query.Parameters.Add(new SQLiteParameter("@LocalFilePath", acousticMeasurementDetail.LocalFilePath));
            query.Parameters.Add(new SQLiteParameter("@FcCloudMeasurement", (int)acousticMeasurementDetail.FcCloudMeasurement));
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
            "SP1600:ElementsMustBeDocumented",
            Justification = "Documentation is generated elsewhere")]
        private void AddAcousticMeasurementGroupParams(DbCommand query,
                                                       IAcousticMeasurementGroup acousticMeasurementGroup)
        {
            query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementGroupId", acousticMeasurementGroup.MeasurementGroupId));
            query.Parameters.Add(new SQLiteParameter("@CreatedDate", acousticMeasurementGroup.CreatedDate));
            query.Parameters.Add(new SQLiteParameter("@ModifiedDate", acousticMeasurementGroup.ModifiedDate));
            query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", acousticMeasurementGroup.ObjectStatusId));
            query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)acousticMeasurementGroup.DataStatus));
            query.Parameters.Add(new SQLiteParameter("@MeasurementTypeId", acousticMeasurementGroup.MeasTypeId));
            query.Parameters.Add(new SQLiteParameter("@UserAccountId", acousticMeasurementGroup.UserAccountId));
            query.Parameters.Add(new SQLiteParameter("@DeviceId", acousticMeasurementGroup.DeviceId));
            query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", acousticMeasurementGroup.MeasurementHeaderId));
            query.Parameters.Add(new SQLiteParameter("@AssetId", acousticMeasurementGroup.AssetId));
            query.Parameters.Add(new SQLiteParameter("@AssetDescription", acousticMeasurementGroup.AssetDescription));
        }

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules",
            "SP1600:ElementsMustBeDocumented",
            Justification = "Documentation is generated elsewhere")]
        private bool CreateCnxMeasurementDetail(DbCommand query, Models.IEeVeeMeasurementDetail eeVeeModelData, string assetId,
                                                string assetDescription, string assetContainerDescription)
        {
            string measurementDetailId = eeVeeModelData.MeasurementDetailId;

            // Insert the core data
            CreateInsulationMeasurementDetail(query, eeVeeModelData, assetId, assetDescription,
                                              assetContainerDescription);
            bool result = false;
            if(eeVeeModelData.Measured_Resistance != null)
            {
                result = CreateCnxComplexReading(query, eeVeeModelData.Measured_Resistance, measurementDetailId, "CnxPrimaryMeasurement");
                if(!result) 
                {
                    return result;
                }
            }
            if(eeVeeModelData.Measured_Voltage != null)
            {
                result = CreateCnxComplexReading(query, eeVeeModelData.Measured_Voltage, measurementDetailId, "CnxSecondaryMeasurement");
                if(!result) 
                {
                    return result;
                }                
            }
            if(eeVeeModelData.Measured_Current != null)
            {
                result = CreateCnxComplexReading(query, eeVeeModelData.Measured_Current, measurementDetailId, "CnxTertiaryMeasurement");
                if(!result) 
                {
                    return result;
                }                
            }
            if(eeVeeModelData.Measured_Capacitance != null)
            {
                result = CreateCnxComplexReading(query, eeVeeModelData.Measured_Capacitance, measurementDetailId, "CnxCapacitanceMeasurement");
                if(!result) 
                {
                    return result;
                }                
            }
            if(eeVeeModelData.Measured_SeriesReading != null)
            {
                foreach(ISeriesReadingComplexData sr in eeVeeModelData.Measured_SeriesReading)
                {
                    result = CreateSeriesReadingComplexReading(query, sr, measurementDetailId, "CnxLiveDataMeasurementDetail");
                    if(!result) 
                    {
                        break;
                    }                
                }
                return result;
            }
            return true;
        }
    }
}
