/*
 * Translates between the local measurement, asset, note and report models and the DTO shapes
 * exchanged with the server, in both directions. Outbound methods walk a measurement group down
 * through its headers and details, turning DateTime values into milliseconds since the Unix epoch
 * and sorting details by device kind. Inbound methods rebuild the models, rewrite the temperature
 * unit in the metadata, resolve object statuses through the enum mapping service and work out
 * local file paths under per-user folders. Cnx/EeVee readings are packed into serialized metadata
 * plus a scaled value, and matching private helpers unpack them again. Acoustic groups carry at
 * most one header, whose metadata is read from files on disk on the way out and turned back into
 * model objects on the way in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Default;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.CnxModelEntities.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.DevExpressReports;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using Selmetra.Thermography.IRAccess;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Services.AcousticMeasurements.Default;
using ZenmeRex.Services.Measurements;
using Newtonsoft.Json;
using ZenmeRex.ModelEntities.Membership;
using MeasurementCategory = ZenmeRex.ModelEntities.MeasurementCategory;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;

namespace ZenmeRex.CloudSyncronizer.BaseEntities.Default
{
    /// <summary>
    /// Holds no per-conversion state: only the injected services, the two fixed magnitude tables,
    /// the shared file helper and the user email captured at construction. Every method builds a
    /// new result object from its argument, so one instance can convert any number of objects for
    /// the user it was created for.
    /// </summary>
    internal class DataConverters : IDataConverter
    {
        #region Private Fields

        /// <summary>
        /// Supplies MeasurementsFolder, the base directory for measurement and voice note files
        /// when FileUtils.IsService is false.
        /// </summary>
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// Resolves object status ids to ObjectStatus values, the Active status back to its id, and
        /// numeric metadata unit codes to TemperatureUnit. Every inbound converter sets
        /// ObjectStatus through it.
        /// </summary>
        private readonly IEnumMappingService _enumMappingService;

        /// <summary>
        /// Source of measurement type reference data. Lookups by type id and by category depend on
        /// the loading done in the constructor.
        /// </summary>
        private readonly IMeasurementService _measurementService;
        
        /// <summary>
        /// Folder name placed between the documents path and the user email when
        /// ConvertFromDto(MeasurementDetailDto) builds a service-mode file path.
        /// </summary>
        public const string ZENMEREX = "ZenmeRex";
        /// <summary>
        /// Email of the user this instance serves. It names the per-user subfolder in service mode
        /// and does not change after construction.
        /// </summary>
        private readonly string currentUseremailID = string.Empty;

        // Creating the local dictionary on fly every time a new instance of this class is created.
        private readonly Dictionary<string, string> _magnitudeDictionary = new Dictionary<string, string>()
        {
            {"E", "0672418b-6a3d-469b-a1c3-898b4136cba1"}, {"T", "0dcbfabe-b6c2-420d-8501-426ff29d26db"},
            {"P", "5f728a86-b519-42e1-9199-4af2b80b0bc3"}, {"", "70b7de18-2ca7-11e3-a0fd-2c9c88d79c89"},
            {"G", "7968c6c6-2ca7-11e3-a0fd-2c9c88d79c89"}, {"M", "810ef24c-2ca7-11e3-a0fd-2c9c88d79c89"},
            {"K", "88253e56-2ca7-11e3-a0fd-2c9c88d79c89"}, {"m", "8f67fe38-2ca7-11e3-a0fd-2c9c88d79c89"},
            {"µ", "9735b95c-2ca7-11e3-a0fd-2c9c88d79c89"}, {"n", "a31a5d54-2ca7-11e3-a0fd-2c9c88d79c89"},
            {"p", "aa059fa2-2ca7-11e3-a0fd-2c9c88d79c89"}, {"a", "aada7cc8-4d52-4c0d-858d-e4209f89875f"},
            {"f", "cfe28526-bf3e-43a4-aa66-37b7e130f56b"}
        };

        /// <summary>
        /// Exact inverse of the magnitude table above it, so an id produced on the way out maps
        /// back to the same symbol; the two tables must be edited together. PrepareCnxReadings and
        /// PrepareCnxSeriesReadings use it only when the metadata has no magnitude entry. An
        /// unknown id throws inside their try block, and they return null.
        /// </summary>
        private readonly Dictionary<string, string> _reverseMagnitudeDictionary = new Dictionary<string, string>()
        {
            {"0672418b-6a3d-469b-a1c3-898b4136cba1", "E"}, {"0dcbfabe-b6c2-420d-8501-426ff29d26db", "T"},
            {"5f728a86-b519-42e1-9199-4af2b80b0bc3", "P"}, {"70b7de18-2ca7-11e3-a0fd-2c9c88d79c89", ""},
            {"7968c6c6-2ca7-11e3-a0fd-2c9c88d79c89", "G"}, {"810ef24c-2ca7-11e3-a0fd-2c9c88d79c89", "M"},
            {"88253e56-2ca7-11e3-a0fd-2c9c88d79c89", "K"}, {"8f67fe38-2ca7-11e3-a0fd-2c9c88d79c89", "m"},
            {"9735b95c-2ca7-11e3-a0fd-2c9c88d79c89", "µ"}, {"a31a5d54-2ca7-11e3-a0fd-2c9c88d79c89", "n"},
            {"aa059fa2-2ca7-11e3-a0fd-2c9c88d79c89", "p"}, {"aada7cc8-4d52-4c0d-858d-e4209f89875f", "a"},
            {"cfe28526-bf3e-43a4-aa66-37b7e130f56b", "f"}
        };

        /// <summary>
        /// Shared file helper taken from FileUtilInstance.Instance. It reads the acoustic
        /// Metadata.json, combines paths for the PRPD renames, and is handed to the acoustic JSON
        /// converter.
        /// </summary>
        private IFileUtilInstance _fileUtilInstance;
        #endregion

        /// <summary>
        /// Stores the services and the user email, then loads measurement reference data from the
        /// database. When that load reports failure, RefreshReferenceData is called instead.
        /// GetMeasurementTypeById and GetMeasurementTypeByCategory, used by the inbound header
        /// converters, read that data.
        /// </summary>
        public DataConverters(ISettingsManager settingsManager, IEnumMappingService enumMappingService,
        IMeasurementService measurementService, string currentUseremailID)
        {
            _settingsManager = settingsManager;
            _enumMappingService = enumMappingService;
            _measurementService = measurementService;
            this.currentUseremailID = currentUseremailID;
            if(!_measurementService.LoadReferenceDataForServiceFromDataBase())
            {
                _measurementService.RefreshReferenceData();
            }
            _fileUtilInstance = FileUtilInstance.Instance;
        }

        /// <summary>
        /// Calls the header converter with includeCollections set to true, so despite the method's
        /// name each header's detail lists are converted as well.
        /// ConvertToMeasurementDtoWithOnlyHeader passes it to ConvertAll as a delegate.
        /// </summary>
        private MeasurementHeaderDto ConvertHeaderWithOutDetail(IMeasurementHeader header)
        {
            return ConvertToDto(header, true);
        }

        /// <summary>
        /// Returns the integer value of the first element named unit anywhere below the root of the
        /// metadata XML. Null or empty metadata returns 7, the same code
        /// ChangeMetaDataUnitToCelsius writes. XML without a unit element returns 0. A non-numeric
        /// unit value makes Convert.ToInt32 throw, and malformed XML makes XDocument.Parse throw;
        /// both exceptions reach the caller.
        /// </summary>
        private int GetTemperatureUnitFromMetaData(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return 7;
            }

            // DescendantNodes filtered to elements walks the whole tree in document order, so a
            // nested unit element is found as well and the first one wins.
            var elements = XDocument.Parse(xml).Root.DescendantNodes().OfType<XElement>();
            int unit = 0;
            foreach (var element in elements)
            {
                if (element.Name.ToString() == "unit")
                {
                    unit = Convert.ToInt32(element.Value);
                    break;
                }
            }
            return unit;
        }

        /// <summary>
        /// Sets the value of the first unit element to 7 and serializes the document again. Null or
        /// empty input returns an empty string, and later unit elements are not touched. For
        /// example, a root holding &lt;unit&gt;8&lt;/unit&gt; comes back holding
        /// &lt;unit&gt;7&lt;/unit&gt;; whitespace and indentation may differ from the input.
        /// </summary>
        private string ChangeMetaDataUnitToCelsius(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return string.Empty;
            }

            var document = XDocument.Parse(xml);
            foreach (var element in document.Root.DescendantNodes().OfType<XElement>())
            {
                if (element.Name.ToString() == "unit")
                {
                    element.Value = "7";
                    break;
                }
            }
            // XDocument.ToString leaves out the XML declaration, so it is put back in front when
            // the source had one. Without a declaration the null-conditional yields null, which
            // string concatenation treats as empty, and only the body is returned.
            return document?.Declaration?.ToString() + document?.ToString();
        }

        /// <summary>
        /// Converts each measurement with all collections through the single-item overload below.
        /// </summary>
        public List<MeasurementDto> ConvertToDto(List<IMeasurement> measurementCollection)
        {
            return measurementCollection.ConvertAll(ConvertToDto);
        }

        /// <summary>
        /// Full conversion: headers with their details, voice notes, text notes and tests.
        /// </summary>
        public MeasurementDto ConvertToDto(IMeasurement measurementCollection)
        {
            return ConvertToDto(measurementCollection, true);
        }

        /// <summary>
        /// Wraps one converted detail in a batch DTO; totalDetails is fixed at 1 to match the
        /// single payload entry.
        /// </summary>
        public MeasurementDetailBatchDTO ConvertToBatchDto(IMeasurementDetail measurementDetail)
        {
            return new MeasurementDetailBatchDTO
            {
                payload = new List<MeasurementDetailDto> { ConvertToDto(measurementDetail) },
                totalDetails = 1
            };
        }

        /// <summary>
        /// Builds the upload DTO for a report. The report type id is a local constant, and the
        /// header and footer type fields all share one other fixed id. createdDate and modifiedDate
        /// both come from LastModified, so the two timestamps are always equal, and LastModifiedBy
        /// is sent as the creator. pdfDataFile carries only the given file name, not the report
        /// content.
        /// </summary>
        public ReportDTO ConvertToCustomDto(IReport report, string organizationId, string fileName)
        {
            string REPORT_TYPE_ID = "b17ce179-ed2c-4db2-a945-f82a54f876c8";
            var result = new ReportDTO();
            result.reportId = report.Id;
            result.coverTitle = report.Title;
            result.coverSubtitle = report.SubTitle;
            result.organizationId = organizationId;
            result.coverFooterTypeId = "9A0FA5D9-10FE-4B8F-8A49-B7A314990A76";
            result.leftFootTypeId = "9A0FA5D9-10FE-4B8F-8A49-B7A314990A76";
            result.headerTypeId = "9A0FA5D9-10FE-4B8F-8A49-B7A314990A76";
            result.reportTypeId = REPORT_TYPE_ID;
            result.rightFootTypeId = "9A0FA5D9-10FE-4B8F-8A49-B7A314990A76";
            result.leftFootTypeId = "9A0FA5D9-10FE-4B8F-8A49-B7A314990A76";
            result.pdfDataFile = fileName;
            // Milliseconds since the Unix epoch; see ConvertDateTimeToTicks.
            result.createdDate = ConvertDateTimeToTicks(report.LastModified);
            result.createdBy = report.LastModifiedBy;
            result.modifiedDate = ConvertDateTimeToTicks(report.LastModified);

            return result;
        }

        /// <summary>
        /// Builds a group DTO that carries only changed notes. Text notes whose DataStatus is Clean
        /// are dropped, and voice notes and tests are not sent. Headers are added only when
        /// includeHeader is true. A null or empty note list gives an empty textNotes list. When
        /// notes exist but every one is Clean, textNotes is not assigned at all.
        /// </summary>
        public MeasurementDto ConvertToMeasurementDtoWithOnlyHeader(IMeasurement measurementCollection,bool includeHeader)
        {
            MeasurementDto measurementDto = new MeasurementDto();

            measurementDto.measGroupId = measurementCollection.MeasGroupId;
            measurementDto.measurementHeaderCount = measurementCollection.MeasurementHeaderCount;
            measurementDto.voiceNotesCount = measurementCollection.VoiceNotesCount;
            measurementDto.textNotesCount = measurementCollection.TextNotesCount;
            measurementDto.equipmentId = measurementCollection.EquipmentId;
            measurementDto.organizationId = measurementCollection.OrganizationId;
            measurementDto.createdDate = ConvertDateTimeToTicks(measurementCollection.DateCreated);
            measurementDto.modifiedDate = ConvertDateTimeToTicks(measurementCollection.DateModified);
            measurementDto.objectStatusId = measurementCollection.ObjectStatusId;

            if (measurementCollection.TextNotes != null && measurementCollection.TextNotes.Count > 0)
            {
                // Keeps only notes that differ from the server copy. For example, three notes of
                // which one is Clean give two TextNoteDto entries.
                IList<ITextNote> notes = measurementCollection.TextNotes.Where(x => x.DataStatus != LocalDataStatus.Clean).ToList();
                if (notes != null && notes.Count > 0)
                {
                    measurementDto.textNotes = notes.ToList().ConvertAll(ConvertToDto);
                }
            }
            else
            {
                measurementDto.textNotes = new List<TextNoteDto>();
            }

            // When includeHeader is false, measurementHeader stays unassigned and the DTO carries
            // only group-level fields and notes.
            if (includeHeader)
            {
                if (measurementCollection.MeasurementHeaders != null)
                {
                    // Each header goes through ConvertHeaderWithOutDetail, which still includes
                    // its details.
                    measurementDto.measurementHeader = measurementCollection.MeasurementHeaders.ToList().ConvertAll(ConvertHeaderWithOutDetail);
                }
                else
                {
                    measurementDto.measurementHeader = new List<MeasurementHeaderDto>();
                }
            }

            return measurementDto;
        }

        /// <summary>
        /// Copies the group fields. When includeCollections is true, it converts every header (with
        /// its details), voice note, text note and test, whatever their DataStatus. In that mode a
        /// null source collection becomes an empty list, so none of the four DTO lists is null.
        /// With includeCollections false, all four lists stay unassigned.
        /// </summary>
        public MeasurementDto ConvertToDto(IMeasurement measurementCollection, bool includeCollections)
        {
            var measurementDto = new MeasurementDto
            {
                measGroupId = measurementCollection.MeasGroupId,
                measurementHeaderCount = measurementCollection.MeasurementHeaderCount,
                voiceNotesCount = measurementCollection.VoiceNotesCount,
                textNotesCount = measurementCollection.TextNotesCount,
                equipmentId = measurementCollection.EquipmentId,
                organizationId = measurementCollection.OrganizationId,
                createdDate = ConvertDateTimeToTicks(measurementCollection.DateCreated),
                modifiedDate = ConvertDateTimeToTicks(measurementCollection.DateModified),
                objectStatusId = measurementCollection.ObjectStatusId
            };

            if (includeCollections)
            {
                if (measurementCollection.MeasurementHeaders != null)
                {
                    // The method group resolves to the single-argument header overload, which
                    // converts details too.
                    measurementDto.measurementHeader = measurementCollection.MeasurementHeaders.ToList().ConvertAll(ConvertToDto);
                }
                else
                {
                    measurementDto.measurementHeader = new List<MeasurementHeaderDto>();
                }

                if (measurementCollection.VoiceNotes != null)
                {
                    measurementDto.voiceNotes = measurementCollection.VoiceNotes.ToList().ConvertAll(ConvertToDto);
                }
                else
                {
                    measurementDto.voiceNotes = new List<VoiceNoteDto>();
                }

                if (measurementCollection.TextNotes != null)
                {
                    measurementDto.textNotes = measurementCollection.TextNotes.ToList().ConvertAll(ConvertToDto);
                }
                else
                {
                    measurementDto.textNotes = new List<TextNoteDto>();
                }

                if (measurementCollection.MeasurementTests != null)
                {
                    measurementDto.measurementTests = measurementCollection.MeasurementTests.ToList().ConvertAll(ConvertToDto);
                }
                else
                {
                    measurementDto.measurementTests = new List<MeasurementTestDto>();
                }
            }

            return measurementDto;
        }

        public MeasurementHeaderDto ConvertToDto(IMeasurementHeader measurementHeader)
        {
            return ConvertToDto(measurementHeader, true);
        }

        /// <summary>
        /// Builds a header DTO. The file name, asset fields and device information come from the
        /// first detail only; the asset and device fields are copied only when that detail is not
        /// Clean. With collections included, each detail goes either to the thermal converter or to
        /// the ordinary one, depending on its device type or model name. If any detail lands in the
        /// thermal list, that list is sent and the ordinary list is dropped, so the DTO never
        /// carries both lists.
        /// </summary>
        public MeasurementHeaderDto ConvertToDto(IMeasurementHeader measurementHeader, bool includeCollections)
        {
            var headerDto = new MeasurementHeaderDto();
            // A header without details leaves measFileName and the asset fields null.
            IMeasurementDetail detail = measurementHeader.MeasurementDetails?.FirstOrDefault();

            headerDto.measHeaderId = measurementHeader.MeasHeaderId;
            headerDto.measTypeId = measurementHeader.MeasTypeId;
            headerDto.userAccountId = measurementHeader.UserAccountId;
            headerDto.captureDate = ConvertDateTimeToTicks(measurementHeader.CaptureDate);
            headerDto.captureModeId = measurementHeader.CaptureModeId;
            headerDto.measTestId = measurementHeader.MeasTestId;
            headerDto.workOrderId = measurementHeader.WorkOrderId;
            headerDto.deviceId = measurementHeader.DeviceId;
            headerDto.measGroupId = measurementHeader.MeasGroupId;
            headerDto.phaseNum = measurementHeader.PhaseNum;
            headerDto.createdDate = ConvertDateTimeToTicks(measurementHeader.CreatedDate);
            headerDto.modifiedDate = ConvertDateTimeToTicks(measurementHeader.ModifiedDate);
            headerDto.measurementDetailCount = measurementHeader.MeasurementDetailCount;
            headerDto.objectStatusId = measurementHeader.ObjectStatusId;

            headerDto.measFileName = detail?.OriginalFileName;

            if (!string.IsNullOrEmpty(headerDto.measFileName))
            {
                // Local paths use backslashes and the DTO uses forward slashes;
                // ConvertFromDto(MeasurementHeaderDto) turns them back. For example,
                // Site\Pump\a.dat becomes Site/Pump/a.dat.
                headerDto.measFileName = headerDto.measFileName.Replace("\\","/");
            }

            // A Clean detail is already in step with the server, so its asset linkage and device
            // fields are not sent again. testPointId is kept only when the detail is linked to an
            // asset.
            if (detail != null && detail.DataStatus != LocalDataStatus.Clean)
            {
				headerDto.assetId = detail?.AssetId;
				headerDto.assetHierarchyDesc = detail?.AssetDescription;
				headerDto.containerHierarchyDesc = detail?.AssetContainerDescription;
                headerDto.modelName = detail.ModelName;
                headerDto.deviceType = detail.DeviceType;
                headerDto.testPointId = detail?.AssetId == null ? null : measurementHeader.TestPointId;
            }

            if (includeCollections)
            {
                if (measurementHeader.MeasurementDetails != null)
                {
                    var measurementDetailDtoList = new List<MeasurementDetailDto>();
                    var bltMeasurementDetailDtoList = new List<BleThermalMeasurementDetailDto>();
                    foreach (var measurementDetail in measurementHeader.MeasurementDetails)
                    {
                        // A detail goes to the thermal list when its device type or its model name
                        // matches the fixed identifier. The comparison ignores case because of
                        // ToUpper, and a null field is simply skipped.
                        if ((measurementDetail.DeviceType != null && measurementDetail.DeviceType.ToUpper().Equals("279FC")) ||
                        (measurementDetail.ModelName != null && measurementDetail.ModelName.ToUpper().Equals("279FC-MUSE")))
                        {
                            // The thermal DTO has no magnitude id or annotated file, and it sends
                            // a missing value as 0.
                            bltMeasurementDetailDtoList.Add(ConvertToBleThermalMeasurementDto(measurementDetail));
                        }
                        else
                        {
                            measurementDetailDtoList.Add(ConvertToDto(measurementDetail));
                        }
                    }

                    // The thermal list takes priority, so in a mixed header the ordinary details
                    // are not sent. The other field is set to null so that only one detail list
                    // appears. When the header has no details, both fields stay unset.
                    if (bltMeasurementDetailDtoList.Any())
                    {
                        headerDto.bleThermalMeasurementDetail = bltMeasurementDetailDtoList;
                        headerDto.measurementDetail = null;
                        // Gives thermal headers a device type when the first detail carried none
                        // or was Clean.
                        if (string.IsNullOrEmpty(headerDto.deviceType))
                            headerDto.deviceType = "279FC";
                    }
                    else if(measurementDetailDtoList.Any())
                    {
                        headerDto.measurementDetail = measurementDetailDtoList;
                        headerDto.bleThermalMeasurementDetail = null;
                    }
                    
                }
            }

            return headerDto;
        }

        /// <summary>
        /// Copies a detail without any unit conversion on the way out. The display values are
        /// rounded to two places; for example, 23.456 gives measDisplayValue 23.46. If a value cast
        /// fails, the exception is logged, the value fields keep their defaults, and the remaining
        /// fields are still filled.
        /// </summary>
        public MeasurementDetailDto ConvertToDto(IMeasurementDetail measurementDetail)
        {
            var detailDto = new MeasurementDetailDto();

            detailDto.measDetailId = measurementDetail.MeasDetailId;
            detailDto.measHeaderId = measurementDetail.MeasHeaderId;
            detailDto.measurementMagnitudeId = measurementDetail.MeasurementMagnitudeId;
            detailDto.captureDate = ConvertDateTimeToTicks(measurementDetail.CaptureDate);
            detailDto.aggregationTypeId = measurementDetail.AggregationTypeId;
            // The decimal cast throws for a value it cannot represent, such as NaN, infinity or a
            // number outside the decimal range. The cast is guarded here so that one bad value
            // does not stop the whole upload conversion.
            try
            {
                if (measurementDetail.MeasValue != null)
                    detailDto.measValue = (decimal)(measurementDetail.MeasValue);

                if (measurementDetail.MeasValue != null)
                    detailDto.measDisplayValue = (decimal)Math.Round((double)measurementDetail.MeasValue,2);
            }
            catch (Exception e)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("ConvertToDto", e);
            }
            detailDto.metaData = measurementDetail.MetaData;
            detailDto.measFile = measurementDetail.MeasFile;
            detailDto.annotMeasFile = measurementDetail.AnnotMeasFile;
            detailDto.createdDate = ConvertDateTimeToTicks(measurementDetail.CreatedDate);
            detailDto.modifiedDate = ConvertDateTimeToTicks(measurementDetail.ModifiedDate);
            detailDto.objectStatusId = measurementDetail.ObjectStatusId;
            detailDto.md5Hash = measurementDetail.MeasFileHash;
            detailDto.maxMeasValue = measurementDetail.MaxMeasValue;
            // Min and max keep full precision in their value fields and get two-place display
            // copies only when they have a value; otherwise the display fields stay unset.
            if (measurementDetail.MaxMeasValue.HasValue)
                detailDto.maxMeasDisplayValue = Math.Round(measurementDetail.MaxMeasValue.Value, 2);
            detailDto.minMeasValue = measurementDetail.MinMeasValue;
            if (measurementDetail.MinMeasValue.HasValue)
                detailDto.minMeasDisplayValue = Math.Round(measurementDetail.MinMeasValue.Value, 2);

            return detailDto;
        }

        /// <summary>
        /// Thermal counterpart of the detail converter. It sets no magnitude id, annotated file or
        /// min/max values, sends a missing value as 0 instead of leaving it empty, and puts the
        /// file hash in imageMd5.
        /// </summary>
        private BleThermalMeasurementDetailDto ConvertToBleThermalMeasurementDto(IMeasurementDetail measurementDetail)
        {
            var bleDetailDto = new BleThermalMeasurementDetailDto();

            bleDetailDto.measDetailId = measurementDetail.MeasDetailId;
            bleDetailDto.measHeaderId = measurementDetail.MeasHeaderId;
            bleDetailDto.captureDate = ConvertDateTimeToTicks(measurementDetail.CaptureDate);
            bleDetailDto.aggregationTypeId = measurementDetail.AggregationTypeId;
            if (measurementDetail.MeasValue != null)
            {
                // Same two-place rounding as the ordinary converter; for example, 36.789 gives a
                // display value of 36.79.
                bleDetailDto.measValue = (decimal)(measurementDetail.MeasValue);
                bleDetailDto.measDisplayValue = (decimal)Math.Round((double)measurementDetail.MeasValue, 2);
            }
            else
            {
                bleDetailDto.measValue = 0;
                bleDetailDto.measDisplayValue = 0;
            }
                
            bleDetailDto.metaData = measurementDetail.MetaData;
            bleDetailDto.measFile = measurementDetail.MeasFile;
            bleDetailDto.createdDate = ConvertDateTimeToTicks(measurementDetail.CreatedDate);
            bleDetailDto.modifiedDate = ConvertDateTimeToTicks(measurementDetail.ModifiedDate);
            bleDetailDto.objectStatusId = measurementDetail.ObjectStatusId;
            bleDetailDto.imageMd5 = measurementDetail.MeasFileHash;

            return bleDetailDto;
        }

        /// <summary>
        /// Plain field copy. Only the creation date is sent, as epoch milliseconds.
        /// </summary>
        public MeasurementTestDto ConvertToDto(IMeasurementTest measurementTest)
        {
            return new MeasurementTestDto
            {
                measTestId = measurementTest.MeasTestId,
                testDesc = measurementTest.TestDesc,
                testNum = measurementTest.TestNum,
                ramp = measurementTest.Ramp,
                timeLimit = measurementTest.TimeLimit,
                testDuration = measurementTest.TestDuration,
                testEndReason = measurementTest.TestEndReason ,
                createdDate = ConvertDateTimeToTicks(measurementTest.CreatedDate),
                objectStatusId = measurementTest.ObjectStatusId
            };
        }

        /// <summary>
        /// Plain copy with both dates in epoch milliseconds. Filtering by DataStatus is left to the
        /// callers.
        /// </summary>
        public TextNoteDto ConvertToDto(ITextNote textNote)
        {
            return new TextNoteDto
            {
                textNoteId = textNote.TextNoteId,
                textTitle = textNote.TextTitle,
                textNote = textNote.Note,
                objectId = textNote.ObjectId,
                objectType = textNote.ObjectType,
                createdBy = textNote.CreatedBy,
                createdDate = ConvertDateTimeToTicks(textNote.CreatedDate),
                modifiedDate = ConvertDateTimeToTicks(textNote.ModifiedDate),
                objectStatusId = textNote.ObjectStatusId
            };
        }

        /// <summary>
        /// The note's measurement group id travels as objectId, and ConvertFromDto(PhotoNoteDto)
        /// maps it back the same way.
        /// </summary>
        public PhotoNoteDto ConvertToDto(IPhotoNote photoNote)
        {
            return new PhotoNoteDto
            {
                photoNoteId = photoNote.PhotoNoteId,
                name = photoNote.PhotoNoteName,
                fileLocation = photoNote.PhotoNoteRelativePath,
                createdDate = ConvertDateTimeToTicks(photoNote.CreatedDate),
                modifiedDate = ConvertDateTimeToTicks(photoNote.ModifiedDate),
                objectStatusId = photoNote.ObjectStatusId,
                objectId = photoNote.MeasurementGroupId
            };
        }

        /// <summary>
        /// LocalFilePath is not sent; ConvertFromDto(VoiceNoteDto) rebuilds it from voiceNoteFile.
        /// </summary>
        public VoiceNoteDto ConvertToDto(IVoiceNote voiceNote)
        {
            return new VoiceNoteDto
            {
                voiceNoteId = voiceNote.VoiceNoteId,
                voiceNoteName = voiceNote.VoiceNoteName,
                voiceNoteFile = voiceNote.VoiceNoteFile,
                duration = voiceNote.Duration,
                objectId = voiceNote.ObjectId,
                objectType = voiceNote.ObjectType,
                objectStatusId = voiceNote.ObjectStatusId,
                createdDate = ConvertDateTimeToTicks(voiceNote.CreatedDate),
                modifiedDate = ConvertDateTimeToTicks(voiceNote.ModifiedDate)
            };
        }

        /// <summary>
        /// Rebuilds a full measurement group from the server DTO. A missing createdDate becomes
        /// DateTime.MinValue, and a missing modifiedDate falls back to the created date. Each child
        /// list is added only when present, through its own inbound overload. Headers therefore get
        /// their details, local paths and unit conversion in the same pass.
        /// </summary>
        public IMeasurement ConvertFromDto(MeasurementDto measurement)
        {
            var result = new Measurement();

            result.MeasGroupId = measurement.measGroupId;
            result.EquipmentId = measurement.equipmentId;
            result.OrganizationId = measurement.organizationId;
            result.DateCreated = measurement.createdDate != null ? ConvertTicksToDateTime(measurement.createdDate.Value) : DateTime.MinValue;
            result.DateModified = measurement.modifiedDate != null ? ConvertTicksToDateTime(measurement.modifiedDate.Value) : result.DateCreated;
            result.ObjectStatusId = measurement.objectStatusId;
            // Sets the enum status from the id just copied, so the id must be assigned first.
            result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);
            
            if (measurement.measurementHeader != null)
            {
                // ConvertAll returns concrete MeasurementHeader objects, and Cast turns them into
                // the interface sequence that AddMeasurementHeaders takes.
                result.AddMeasurementHeaders(measurement.measurementHeader.ConvertAll(ConvertFromDto).Cast<IMeasurementHeader>());
            }
            if (measurement.voiceNotes != null)
            {
                result.AddVoiceNotes(measurement.voiceNotes.ConvertAll(ConvertFromDto));
            }
            if (measurement.textNotes != null)
            {
                result.AddTextNote(measurement.textNotes.ConvertAll(ConvertFromDto));
            }

            if (measurement.measurementTests != null)
            {
                result.AddMeasurementTests(measurement.measurementTests.ConvertAll(ConvertFromDto));
            }

            return result;
        }

        /// <summary>
        /// Rebuilds a header and its details. The measurement type is looked up by id, and it may
        /// be replaced by the first Image-category type when a detail's local file has an image
        /// extension. The DTO's measFileName is rewritten in place: backslashes replace forward
        /// slashes, and an empty name is filled from the first detail, so the caller sees the
        /// changed DTO afterwards. Every detail's OriginalFileName is set to this header-level
        /// name.
        /// </summary>
        public MeasurementHeader ConvertFromDto(MeasurementHeaderDto measurementHeader)
        {
            var result = new MeasurementHeader();

            result.MeasHeaderId = measurementHeader.measHeaderId;
            result.MeasTypeId = measurementHeader.measTypeId;
            // Resolved from the reference data loaded in the constructor.
            result.MeasurementType = _measurementService.GetMeasurementTypeById(measurementHeader.measTypeId);
            result.UserAccountId = measurementHeader.userAccountId;
            result.CaptureDate = ConvertTicksToDateTime(measurementHeader.captureDate);
            result.CaptureModeId = measurementHeader.captureModeId;
            result.MeasTestId = measurementHeader.measTestId;
            result.WorkOrderId = measurementHeader.workOrderId;
            result.TestPointId = measurementHeader.testPointId;
            result.DeviceId = measurementHeader.deviceId;
            result.MeasGroupId = measurementHeader.measGroupId;
            result.PhaseNum = measurementHeader.phaseNum;
            result.CreatedDate = measurementHeader.createdDate != null ? ConvertTicksToDateTime(measurementHeader.createdDate.Value) : DateTime.MinValue;
            result.ModifiedDate = measurementHeader.modifiedDate != null ? ConvertTicksToDateTime(measurementHeader.modifiedDate.Value) : result.CreatedDate;
            result.MeasurementDetailCount = measurementHeader.measurementDetailCount;
            result.ObjectStatusId = measurementHeader.objectStatusId;
            result.AssetId = measurementHeader.assetId;
            result.AssetDescription = measurementHeader.assetHierarchyDesc;
            result.AssetContainerDescription = measurementHeader.containerHierarchyDesc;
            result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);

            if (!string.IsNullOrEmpty(measurementHeader.measFileName))
            {
                // Converts back to backslashes for local paths. This edits the caller's DTO, not a
                // copy.
                measurementHeader.measFileName = measurementHeader.measFileName.Replace("/", "\\");
            }

            if (measurementHeader.measurementDetail != null)
            {
                if (string.IsNullOrEmpty(measurementHeader.measFileName))
                {
                    // Reads element 0, so an empty measFileName needs at least one detail in the
                    // list. For example, measFile Site/a.dat gives a.dat, assuming
                    // FileUtils.GetFileName strips the folders.
                    measurementHeader.measFileName = FileUtils.GetFileName(measurementHeader.measurementDetail[0].measFile);
                }
                IList<IMeasurementDetail> measurementDetailList = new List<IMeasurementDetail>();
                foreach (var item in measurementHeader.measurementDetail)
                {
                    // Passing the header DTO gives the detail its model name and device type, and
                    // in service mode the owning user's cloud path.
                    var md = ConvertFromMeasurementDetailDto(item, measurementHeader);
                    md.OriginalFileName = measurementHeader.measFileName;

                    // The check uses the computed local path, not measFile. An image detail
                    // switches the whole header to the first Image-category type. First throws if
                    // the service returns no such type, and an empty id keeps the original type.
                    if (FileUtils.IsFileExtensionOfImageType(FileUtils.GetFileName(md.MeasFilePath)))
                    {
                        var measurementCategory = new List<MeasurementCategory> { MeasurementCategory.Image };
                        var measurementTypeId = _measurementService.GetMeasurementTypeByCategory(measurementCategory)
                            .First();
                        if (!string.IsNullOrEmpty(measurementTypeId))
                        {
                            result.MeasTypeId = measurementTypeId;
                            result.MeasurementType = _measurementService.GetMeasurementTypeById(measurementTypeId);
                        }

                    }
                    measurementDetailList.Add(md);
                }
                // All details of this list are added in one call, after the loop has finished any
                // type switch.
                result.AddMeasurementDetails(measurementDetailList);
            }

            // Thermal details take the same steps with their own converter. A header DTO carrying
            // both lists adds both sets of details to the result.
            if (measurementHeader.bleThermalMeasurementDetail != null && measurementHeader.bleThermalMeasurementDetail.Any())
            {

                if (string.IsNullOrEmpty(measurementHeader.measFileName))
                {
                    // Same index-0 rule as for ordinary details: an empty name needs a thermal
                    // detail to take it from.
                    measurementHeader.measFileName = FileUtils.GetFileName(measurementHeader.bleThermalMeasurementDetail[0].measFile);
                }
                IList<IMeasurementDetail> measurementDetailList = new List<IMeasurementDetail>();
                foreach (var item in measurementHeader.bleThermalMeasurementDetail)
                {
                    var md = ConvertFromBleThermalMeasurementDetailDto(item, measurementHeader);
                    md.OriginalFileName = measurementHeader.measFileName;

                    if (FileUtils.IsFileExtensionOfImageType(FileUtils.GetFileName(md.MeasFilePath)))
                    {
                        var measurementCategory = new List<MeasurementCategory> { MeasurementCategory.Image };
                        var measurementTypeId = _measurementService.GetMeasurementTypeByCategory(measurementCategory)
                            .First();
                        if (!string.IsNullOrEmpty(measurementTypeId))
                        {
                            result.MeasTypeId = measurementTypeId;
                            result.MeasurementType = _measurementService.GetMeasurementTypeById(measurementTypeId);
                        }

                    }
                    measurementDetailList.Add(md);
                }
                result.AddMeasurementDetails(measurementDetailList);
            }

            return result;
        }

        /// <summary>
        /// Returns the first timestamp present: modified, then created, then DateTime.MinValue. For
        /// example, (null, 0) gives the Unix epoch rather than MinValue, because 0 is a present
        /// value.
        /// </summary>
        public DateTime ConvertMeasurementDetailModifiedDate(long? modifiedDate, long? createdDate)
        {
            if (modifiedDate != null)
                return ConvertTicksToDateTime(modifiedDate.Value);
            if (createdDate != null)
                return ConvertTicksToDateTime(createdDate.Value);
            return DateTime.MinValue;
        }

        /// <summary>
        /// Detail converter with no header context. It leaves ModelName and DeviceType unset. In
        /// service mode it places the file under the documents path, the fixed folder name and this
        /// instance's email. ConvertFromMeasurementDetailDto uses the owning user's cloud folder
        /// instead.
        /// </summary>
        public MeasurementDetail ConvertFromDto(MeasurementDetailDto measurementDetail)
        {
            var result = new MeasurementDetail();

            result.MeasDetailId = measurementDetail.measDetailId;
            result.MeasHeaderId = measurementDetail.measHeaderId;
            result.MeasurementMagnitudeId = measurementDetail.measurementMagnitudeId;
            // The ticks-to-DateTime overload is chosen by the type of captureDate; its result is
            // in UTC.
            result.CaptureDate = ConvertTicksToDateTime(measurementDetail.captureDate);
            result.AggregationTypeId = measurementDetail.aggregationTypeId;
            result.MeasFile = measurementDetail.measFile;
            result.AnnotMeasFile = measurementDetail.annotMeasFile;
            result.CreatedDate = measurementDetail.createdDate != null ? ConvertTicksToDateTime(measurementDetail.createdDate.Value) : DateTime.MinValue;
            result.ModifiedDate = measurementDetail.modifiedDate != null ? ConvertTicksToDateTime(measurementDetail.modifiedDate.Value) : result.CreatedDate;
            result.ObjectStatusId = measurementDetail.objectStatusId;
            result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);

            // The stored metadata gets unit code 7, but the unit used below is read from the
            // original string. The values are therefore converted with the unit the sender
            // recorded; reading it from the rewritten string would always give 7.
            string metaDataXml = ChangeMetaDataUnitToCelsius(measurementDetail.metaData);
            
            result.MetaData = metaDataXml;

            var unit = GetTemperatureUnitFromMetaData(measurementDetail.metaData);

            // Maps the numeric code to a TemperatureUnit. Empty metadata arrives here as 7, and
            // metadata without a unit element arrives as 0.
            TemperatureUnit unitValue = _enumMappingService.GetTemperatureUnitFromMetaData(unit);

            // All four values go through the same conversion between Celsius and the recorded
            // unit. A missing value becomes 0.0 instead of staying empty.
            result.MeasValue = measurementDetail.measValue != null ?
                Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, unitValue, (double)measurementDetail.measValue) : 0.0;

            result.MeasDisplayValue = measurementDetail.measDisplayValue != null ?
                Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, unitValue, (double)measurementDetail.measDisplayValue) : 0.0;

            result.MaxMeasValue = measurementDetail.maxMeasValue != null ? Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, unitValue, measurementDetail.maxMeasValue.Value) : 0.0;
            result.MinMeasValue = measurementDetail.minMeasValue != null ? Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, unitValue, measurementDetail.minMeasValue.Value) : 0.0;
            // Outside service mode the file sits under the configured measurements folder. In
            // service mode it sits in a per-user folder that is created when missing.
            if (!FileUtils.IsService)
            {
                result.MeasFilePath = FileUtils.GetLocalFilePath(_settingsManager.MeasurementsFolder, result.MeasFile);
            }
            else
            {
                // The folder is DocumentPath, then the fixed folder name, then the email this
                // instance was created with.
                string windowsfolderpath = Path.Combine(FileUtils.DocumentPath, ZENMEREX, currentUseremailID);
                if (!Directory.Exists(windowsfolderpath))
                {
                    Directory.CreateDirectory(windowsfolderpath);
                }
                result.MeasFilePath = FileUtils.GetLocalFilePath(windowsfolderpath, result.MeasFile);
            }

            // Both hash fields start with the downloaded hash. OriginalFileName keeps only the
            // file-name part of measFile, with no folders.
            result.OriginalFileHash = result.MeasFileHash = measurementDetail.md5Hash;
            result.OriginalFileName = Path.GetFileName(measurementDetail.measFile);

            return result;
        }

        /// <summary>
        /// Rebuilds a received report record. The PDF is looked for in the Temp subfolder of the
        /// user's report save path. Its bytes are loaded into Content only when the file exists and
        /// the name does not lead outside that folder. The type is fixed to
        /// ConsolidatedDataExtraZipFilesReport, the sync status to Recieved, and the status to
        /// Active with the supplied status id.
        /// </summary>
        public Report ConvertFromDto(ReportDTO report, string userName, string userID, string email, string measFolderPath, string objectstatusID)
        {
            var result = new Report();
            result.Id = report.reportId;
            result.FilePath = report.pdfDataFile;
            result.Title = report.coverTitle;
            result.LastModifiedBy = userName;
            string filepath = string.Empty;
            string reportsSavePath = FileUtils.GetReportsSavePath(email);

            if (!string.IsNullOrEmpty(report.pdfDataFile))
            {
                var fileName = report.pdfDataFile;
                // Path.Combine with a single argument returns it unchanged, so this is plain
                // concatenation. For example, save path C:\R and file a.pdf give C:\R\Temp\a.pdf.
                filepath = Path.Combine(reportsSavePath + "\\Temp\\" + fileName);
                // A name such as ..\x.pdf resolves outside Temp, so the path is cleared and no
                // file is read.
                if (!IsWithinFolder(reportsSavePath + "\\Temp", filepath))
                {
                    filepath = string.Empty;
                }
            }

            result.Id = report.reportId;
            result.Title = report.coverTitle;
            result.SubTitle = report.coverSubtitle;
            result.Type = ReportType.ConsolidatedDataExtraZipFilesReport;
            result.LastModifierId = userID;
            result.LastModifiedBy = email;
            // Converted to local time. The other dates in this class stay in UTC.
            if (report.modifiedDate != null)
                result.LastModified = ConvertTicksToDateTimeToLocal(report.modifiedDate.Value);

            result.FilePath = report.pdfDataFile;
            result.SyncStatus = (int)ReportSyncStatus.Recieved;
            // A file that is missing or was rejected above leaves Content unassigned and raises no
            // error.
            if (filepath != string.Empty && File.Exists(filepath))
                result.Content = File.ReadAllBytes(filepath);
            result.ObjectStatus = ObjectStatus.Active;
            result.ObjectStatusId = objectstatusID;

            return result;
        }

        /// <summary>
        /// Plain copy; only the creation date is carried, and a missing one becomes
        /// DateTime.MinValue.
        /// </summary>
        public MeasurementTest ConvertFromDto(MeasurementTestDto measurementTest)
        {
            var result = new MeasurementTest();

            result.MeasTestId = measurementTest.measTestId;
            result.TestDesc = measurementTest.testDesc;
            result.TestNum = measurementTest.testNum;
            result.Ramp = measurementTest.ramp;
            result.TimeLimit = measurementTest.timeLimit;
            result.TestDuration = measurementTest.testDuration;
            result.TestEndReason = measurementTest.testEndReason;
            result.CreatedDate = measurementTest.createdDate != null ? ConvertTicksToDateTime(measurementTest.createdDate.Value) : DateTime.MinValue;
            result.ObjectStatusId = measurementTest.objectStatusId;
            result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);

            return result;
        }

        /// <summary>
        /// Missing dates follow the usual fallbacks: MinValue for created, the created date for
        /// modified.
        /// </summary>
        public TextNote ConvertFromDto(TextNoteDto textNote)
        {
            var result = new TextNote();

            result.TextNoteId = textNote.textNoteId;
            result.TextTitle = textNote.textTitle;
            result.Note = textNote.textNote;
            result.ObjectId = textNote.objectId;
            result.ObjectType = textNote.objectType;
            result.CreatedBy = textNote.createdBy;
            result.CreatedDate = textNote.createdDate != null ? ConvertTicksToDateTime(textNote.createdDate.Value) : DateTime.MinValue;
            result.ModifiedDate = textNote.modifiedDate != null ? ConvertTicksToDateTime(textNote.modifiedDate.Value) : result.CreatedDate;
			result.ObjectStatusId = textNote.objectStatusId;
			result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);
            return result;
        }

        /// <summary>
        /// objectId goes back into MeasurementGroupId, the reverse of ConvertToDto(IPhotoNote).
        /// </summary>
        public PhotoNote ConvertFromDto(PhotoNoteDto photoNote)
        {
            var result = new PhotoNote();

            result.PhotoNoteId = photoNote.photoNoteId;
            result.PhotoNoteName = photoNote.name;
            result.PhotoNoteRelativePath = photoNote.fileLocation;
            result.CreatedDate = photoNote.createdDate != null ? ConvertTicksToDateTime(photoNote.createdDate.Value) : DateTime.MinValue;
            result.ModifiedDate = photoNote.modifiedDate != null ? ConvertTicksToDateTime(photoNote.modifiedDate.Value) : result.CreatedDate;
            result.ObjectStatusId = photoNote.objectStatusId;
            result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);
            result.MeasurementGroupId = photoNote.objectId;

            return result;
        }

        /// <summary>
        /// LocalFilePath always uses the configured measurements folder, even in service mode.
        /// Measurement details handle service mode differently.
        /// </summary>
        public VoiceNote ConvertFromDto(VoiceNoteDto voiceNote)
        {
            var result = new VoiceNote();

            result.VoiceNoteId = voiceNote.voiceNoteId;
            result.VoiceNoteName = voiceNote.voiceNoteName;
            result.VoiceNoteFile = voiceNote.voiceNoteFile;
            result.LocalFilePath = FileUtils.GetLocalFilePath(_settingsManager.MeasurementsFolder, result.VoiceNoteFile);
            result.Duration = voiceNote.duration;
            result.ObjectId = voiceNote.objectId;
            result.ObjectType = voiceNote.objectType;
            result.ObjectStatusId = voiceNote.objectStatusId;
            result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);
            result.CreatedDate = voiceNote.createdDate != null ? ConvertTicksToDateTime(voiceNote.createdDate.Value) : DateTime.MinValue;
            result.ModifiedDate = voiceNote.modifiedDate != null ? ConvertTicksToDateTime(voiceNote.modifiedDate.Value) : result.CreatedDate;

            return result;
        }

        /// <summary>
        /// Reads the value as milliseconds since the Unix epoch and returns a UTC DateTime. For
        /// example, 86,400,000 gives exactly one day after the epoch, and negative values give
        /// instants before it.
        /// </summary>
        public static DateTime ConvertTicksToDateTime(long ticks)
        {
            var unixStart = new DateTime(1970, 1, 1, 0, 0, 0, 0, new GregorianCalendar(), DateTimeKind.Utc);
            return unixStart.Add(new TimeSpan(ticks * TimeSpan.TicksPerMillisecond));
        }

        /// <summary>
        /// Returns whole milliseconds since the Unix epoch; ticks below one millisecond are
        /// dropped. date.Ticks is used as is, so Kind is never checked and a Local value is treated
        /// as though it were UTC. For example, the epoch plus 1.5 seconds gives 1500.
        /// </summary>
        public static long ConvertDateTimeToTicks(DateTime date)
        {
            var unixStart = new DateTime(1970, 1, 1, 0, 0, 0, 0, new GregorianCalendar(), DateTimeKind.Utc);
            return (date.Ticks - unixStart.Ticks) / TimeSpan.TicksPerMillisecond;
        }

        /// <summary>
        /// Nullable form for DTO fields that may be absent; null maps to DateTime.MinValue.
        /// </summary>
        public static DateTime ConvertTicksToDateTime(long? value)
        {
            if (value == null)
            {
                return DateTime.MinValue;
            }

            return ConvertTicksToDateTime(value.Value);
        }

        /// <summary>
        /// Same epoch conversion, followed by ToLocalTime with the machine's time zone. Any
        /// exception, such as a value too large for DateTime, returns the current local time
        /// instead of failing the conversion.
        /// </summary>
        public static DateTime ConvertTicksToDateTimeToLocal(long ticks)
        {
            DateTime returnVal;
            try
            {
                var unixStart = new DateTime(1970, 1, 1, 0, 0, 0, 0, new GregorianCalendar(), DateTimeKind.Utc);
                returnVal = DateTime.SpecifyKind(unixStart.Add(new TimeSpan(ticks * TimeSpan.TicksPerMillisecond)), DateTimeKind.Utc).ToLocalTime();
            }
            catch
            {
                returnVal = DateTime.Now;
            }
            return returnVal;
        }

        /// <summary>
        /// Both dates go through the ConvertFromUnixTime extension, and LastModified repeats the
        /// server's modified date. LastLocallyModified is set to DateTime.MinValue, so the
        /// container carries no local modification time.
        /// </summary>
        public AssetContainer ConvertFromDto(ContainerDto assetConatiner)
        {
            var result = new AssetContainer
            {
                AdminDesc = assetConatiner.adminDesc,
                ContainerId = assetConatiner.containerId,
                CreatedDate = assetConatiner.createdDate.ConvertFromUnixTime(),
                ModifiedDate = assetConatiner.modifiedDate.ConvertFromUnixTime(),
                ObjectStatusId = assetConatiner.objectStatusId,
                ParentContainerId = assetConatiner.parentContainerId,
                OrganizationId = assetConatiner.organizationId,
                LastLocallyModified = DateTime.MinValue,
                LastModified = assetConatiner.modifiedDate.ConvertFromUnixTime()
            };
            
            return result;
        }

        /// <summary>
        /// Rebuilds an asset tree. Alarms, severity, composite views, tool configs and view markers
        /// go through their own overloads, and sub-assets recurse through this same method.
        /// createdDate and modifiedDate are read with .Value, so the DTO must carry both.
        /// ConvertToAssetDto sends back only severity and composite views.
        /// </summary>
        public Asset ConvertFromDto(AssetDto asset)
        {
            var result = new Asset();

            result.AdminDesc = asset.adminDesc;
            if (asset.alarms != null)
                result.AddAlarams(asset.alarms.ConvertAll(ConvertFromDto).Cast<IAssetAlarm>());

            result.AssetId = asset.assetId;
            result.AssetNum = asset.assetNum;
            if (asset.assetSeverity != null)
                result.AssetSeverity = ConvertFromDto(asset.assetSeverity);
            result.AssetTypeId = asset.assetTypeId;
            result.Cmms_assetId = asset.cmms_assetId;
            if (asset.compositeViews != null)
                result.AddToCompositeViews(asset.compositeViews.ConvertAll(ConvertFromDto).Cast<ICompositeView>());
            result.ContainerId = asset.containerId;
            result.CreatedDate = ApplicationUtils.ConvertFromUnixTime(asset.createdDate.Value);
            result.DefaultCompositeViewId = asset.defaultCompositeViewId;
            result.ModifiedDate = ApplicationUtils.ConvertFromUnixTime(asset.modifiedDate.Value);
            result.ObjectStatusId = asset.objectStatusId;
            result.OrganizationId = asset.organizationId;
            result.ParentAssetId = asset.parentAssetId;
            result.PhaseNum = asset.phaseNum;
            result.RootAssetId = asset.rootAssetId;
            if (asset.toolConfigs != null)
                result.AddToToolConfig(asset.toolConfigs.ConvertAll(ConvertFromDto).Cast<IToolConfig>());

            if (asset.viewMarkers != null)
                result.AddToViewMarker(asset.viewMarkers.ConvertAll(ConvertFromDto).Cast<IViewMarker>());

            // The recursion goes as deep as the subAssets nesting in the DTO.
            if (asset.subAssets != null)
            {
                foreach (var subAsset in asset.subAssets)
                {
                    result.SubAssets.Add(ConvertFromDto(subAsset));
                }
            }
            result.SerialNumber = asset.serialNum;

            return result;
        }

        /// <summary>
        /// CreatedDate is read with .Value, so an alarm DTO without it throws
        /// InvalidOperationException.
        /// </summary>
        public AssetAlarm ConvertFromDto(AssetAlarmDto assetAlaram)
        {
            var result = new AssetAlarm
            {
                AdminDesc = assetAlaram.AdminDesc,
                AdminNotified = assetAlaram.AdminNotified,
                AlarmId = assetAlaram.AlarmId,
                AlarmType = assetAlaram.AlarmType,
                AlarmTypeId = assetAlaram.AlarmTypeId,
                AlertDesc = assetAlaram.AlertDesc,
                AlertType = assetAlaram.AlertType,
                AssetIds = assetAlaram.AssetIds,
                ChannelId = assetAlaram.ChannelId,
                CreatedDate = assetAlaram.CreatedDate.Value.ConvertFromUnixTime()
            };
          
            return result;
        }

        /// <summary>
        /// Plain copy with no dates or status to resolve.
        /// </summary>
        public ToolConfig ConvertFromDto(ToolConfigDto toolConfig)
        {
            var result = new ToolConfig
            {
                AssetIds = toolConfig.AssetIds,
                MachineCategory = toolConfig.MachineCategory,
                RootAssetId = toolConfig.RootAssetId,
                Rpm = toolConfig.Rpm,
                ToolConfigId = toolConfig.ToolConfigId,
                ToolId = toolConfig.ToolId
            };
            return result;
        }

        /// <summary>
        /// Both dates are read with .Value and must be present.
        /// </summary>
        public ViewMaker ConvertFromDto(ViewMarkerDto viewMarker)
        {
            var result = new ViewMaker
            {
                CompositeViewId = viewMarker.CompositeViewId,
                CreatedDate = viewMarker.CreatedDate.Value.ConvertFromUnixTime(),
                Height = viewMarker.Height,
                ModifiedDate = viewMarker.ModifiedDate.Value.ConvertFromUnixTime(),
                ObjectId = viewMarker.ObjectId,
                ObjectStatusId = viewMarker.ObjectStatusId,
                ObjectType = viewMarker.ObjectType,
                Width = viewMarker.Width,
                XCoordinate = viewMarker.XCoordinate,
                YCoordinate = viewMarker.YCoordinate
            };
            return result;
        }

        /// <summary>
        /// entryDate is converted directly, while the created and modified dates go through .Value
        /// and must be present. Voice notes are added only when the DTO lists them.
        /// </summary>
        public AssetSeverity ConvertFromDto(AssetSeverityDto assetSeverity)
        {
            var result = new AssetSeverity();

            result.AssetId = assetSeverity.assetId;
            result.AssetSeverityId = assetSeverity.assetSeverityId;
            result.CreatedBy = assetSeverity.createdBy;
            result.CreatedDate = assetSeverity.createdDate.Value.ConvertFromUnixTime();
            result.EntryDate = assetSeverity.entryDate.ConvertFromUnixTime();
            result.ModifiedBy = assetSeverity.modifiedBy;
            result.ModifiedDate = assetSeverity.modifiedDate.Value.ConvertFromUnixTime();
            result.Note = assetSeverity.note;
            result.ObjectStatusId = assetSeverity.objectStatusId;
            result.SeverityId = assetSeverity.severityId;
            if (assetSeverity.voiceNotes != null)
                result.AddToVoiceNotes(assetSeverity.voiceNotes.ConvertAll(ConvertFromDto).Cast<IAssetVoiceNote>());

            return result;
        }

        /// <summary>
        /// Created, entry and modified dates are all read with .Value and must be present in the
        /// DTO.
        /// </summary>
        public AssetVoiceNote ConvertFromDto(VoiceNoteDTO voiceNote)
        {
            var result = new AssetVoiceNote
            {
                CreatedBy = voiceNote.createdBy,
                CreatedDate = voiceNote.createdDate.Value.ConvertFromUnixTime(),
                Duration = voiceNote.duration,
                EntryDate = voiceNote.entryDate.Value.ConvertFromUnixTime(),
                ModifiedDate = voiceNote.modifiedDate.Value.ConvertFromUnixTime(),
                ObjectId = voiceNote.objectId,
                ObjectStatusId = voiceNote.objectStatusId,
                ObjectType = voiceNote.objectType,
                VoiceNoteFile = voiceNote.voiceNoteFile,
                VoiceNoteId = voiceNote.voiceNoteId,
                VoiceNoteName = voiceNote.voiceNoteName
            };
            return result;
        }

        /// <summary>
        /// Both dates are read with .Value; the image fields are copied unchanged.
        /// </summary>
        public CompositeView ConvertFromDto(CompositeViewDto compositeView)
        {
            var result = new CompositeView
            {
                CompositeViewId = compositeView.compositeViewId,
                CreatedDate = compositeView.createdDate.Value.ConvertFromUnixTime(),
                ImageDesc = compositeView.imageDesc,
                ImageFile = compositeView.imageFile,
                ImageHeight = compositeView.imageHeight,
                ImageWidth = compositeView.imageWidth,
                ModifiedDate = compositeView.modifiedDate.Value.ConvertFromUnixTime(),
                ObjectStatusId = compositeView.objectStatusId,
                OrganizationId = compositeView.organizationId
            };

            return result;
        }

        /// <summary>
        /// Dates go out through ConvertToUnixUniversalTime, the counterpart of the
        /// ConvertFromUnixTime used inbound for assets. Measurements use the ConvertDateTimeToTicks
        /// pair instead.
        /// </summary>
        public ContainerDto ConvertToContainerDto(IAssetContainer assetContainer)
        {
            var result = new ContainerDto
            {
                containerId = assetContainer.ContainerId,
                adminDesc = assetContainer.AdminDesc,
                createdDate = assetContainer.CreatedDate.ConvertToUnixUniversalTime(),
                modifiedDate = assetContainer.ModifiedDate.ConvertToUnixUniversalTime(),
                organizationId = assetContainer.OrganizationId,
                parentContainerId = assetContainer.ParentContainerId,
                objectStatusId = assetContainer.ObjectStatusId
            };

            return result;
        }

        /// <summary>
        /// Copies the scalar fields plus severity and composite views only. compositeViews is
        /// always a list, possibly empty, never null.
        /// </summary>
        public AssetDto ConvertToAssetDto(IAsset asset)
        {
            var result = new AssetDto();

            result.adminDesc = asset.AdminDesc;
            result.assetId = asset.AssetId;
            result.assetNum = asset.AssetNum;
            result.assetTypeId = asset.AssetTypeId;
            result.cmms_assetId = asset.Cmms_assetId;
            result.containerId = asset.ContainerId;
            result.createdDate = asset.CreatedDate.ConvertToUnixUniversalTime();
            result.modifiedDate = asset.ModifiedDate.ConvertToUnixUniversalTime();
            result.objectStatusId = asset.ObjectStatusId;
            result.organizationId = asset.OrganizationId;
            result.parentAssetId = asset.ParentAssetId;
            result.phaseNum = asset.PhaseNum;
            result.serialNum = asset.SerialNumber;
            result.defaultCompositeViewId = asset.DefaultCompositeViewId;
            if (asset.AssetSeverity != null)
            {
                result.assetSeverity = ConvertToAssetSeverityDto(asset.AssetSeverity);
            }
            // A list is created before the loop, so an asset without views still sends an empty
            // list.
            result.compositeViews = new List<CompositeViewDto>();
            if (asset.CompositeViews != null)
            {
                foreach (var view in asset.CompositeViews)
                {
                    result.compositeViews.Add(ConvertToCompositeViewDto(view));
                }
            }
            return result;
        }

        /// <summary>
        /// assetSeverityId is a new random GUID on every call, not the local AssetSeverityId, so
        /// two conversions of the same severity give different ids. Voice notes are not included.
        /// </summary>
        public AssetSeverityDto ConvertToAssetSeverityDto(IAssetSeverity severity)
        {
            var result = new AssetSeverityDto
            {
                assetId = severity.AssetId,
                assetSeverityId = Guid.NewGuid().ToString(),
                createdBy = severity.CreatedBy,
                createdDate = severity.CreatedDate.ConvertToUnixUniversalTime(),
                entryDate = severity.EntryDate.ConvertToUnixUniversalTime(),
                modifiedBy = severity.ModifiedBy,
                modifiedDate = severity.ModifiedDate.ConvertToUnixUniversalTime(),
                note = severity.Note,
                objectStatusId = severity.ObjectStatusId,
                severityId = severity.SeverityId
            };
            return result;
        }

        public CompositeViewDto ConvertToCompositeViewDto(ICompositeView compositeView)
        {
            var results = new CompositeViewDto
            {
                compositeViewId = compositeView.CompositeViewId,
                createdDate = compositeView.CreatedDate.ConvertToUnixUniversalTime(),
                imageDesc = compositeView.ImageDesc,
                imageFile = compositeView.ImageFile,
                imageHeight = compositeView.ImageHeight,
                imageWidth = compositeView.ImageWidth,
                modifiedDate = compositeView.ModifiedDate.ConvertToUnixUniversalTime(),
                objectStatusId = compositeView.ObjectStatusId,
                organizationId = compositeView.OrganizationId
            };
            return results;
        }

        /// <summary>
        /// Event date through ConvertFromUnixTime; the other fields are plain copies.
        /// </summary>
        public AssetFeed ConvertFromDto(AssetFeedDto assetFeed)
        {
            var result = new AssetFeed
            {
                AssetActivityLogId = assetFeed.AssetActivityLogId,
                AssetId = assetFeed.AssetId,
                EventCreatedBy = assetFeed.EventCreatedBy,
                EventCreatedDate = assetFeed.EventCreatedDate.ConvertFromUnixTime(),
                EventType = assetFeed.EventType,
                OperationType = assetFeed.OperationType,
                OrganizationId = assetFeed.OrganizationId
            };
            return result;
        }

        /// <summary>
        /// Plain copy of a single attribute change record.
        /// </summary>
        public AssetFeedChange ConvertFromDto(AssetFeedChangeDto assetFeed)
        {
            var result = new AssetFeedChange
            {
                AlarmDesc = assetFeed.AlarmDesc,
                AlarmType = assetFeed.AlarmType,
                Attribute = assetFeed.Attribute,
                High = assetFeed.High,
                Low = assetFeed.Low,
                MeasUnitId = assetFeed.MeasUnitId,
                NewValue = assetFeed.NewValue,
                OldValue = assetFeed.OldValue
            };

            return result;
        }

        /// <summary>
        /// Carries only a header id and its asset linkage, for mapping assets onto existing
        /// headers.
        /// </summary>
        public IMappedAssetDetail ConvertFromDto(AssetMeasurementHeaderDTO assetMeasurement)
        {
            var result = new MappedAssetDetail
            {
                AssetContainerDescription = assetMeasurement.containerHierarchyDesc,
                AssetDescription = assetMeasurement.assetHierarchyDesc,
                AssetId = assetMeasurement.assetId,
                MeasurementHedaerId = assetMeasurement.measHeaderId
            };

            return result;
        }

        /// <summary>
        /// Builds the generic EeVee group. Headers go through
        /// ConvertFromMeasurementHeaderDtoGeneric, and text notes through the usual overload. Voice
        /// notes and tests in the DTO are not read. The date fallbacks match
        /// ConvertFromDto(MeasurementDto).
        /// </summary>
        public IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> ConvertFromDtoGeneric(MeasurementDto measurement)
        {
            var result = new MeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>();

            result.MeasurementGroupId = measurement.measGroupId;
            result.EquipmentId = measurement.equipmentId;
            result.OrganizationId = measurement.organizationId;
            result.CreatedDate = measurement.createdDate != null ? ConvertTicksToDateTime(measurement.createdDate.Value) : DateTime.MinValue;
            result.ModifiedDate = measurement.modifiedDate != null ? ConvertTicksToDateTime(measurement.modifiedDate.Value) : result.CreatedDate;
            result.ObjectStatusId = measurement.objectStatusId;
            result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);

            if (measurement.measurementHeader != null)
            {
                // The explicit type argument makes ConvertAll produce the interface type
                // AddMeasurementHeaders expects.
                result.AddMeasurementHeaders(measurement.measurementHeader.ConvertAll<IMeasurementHeader<IEeVeeMeasurementDetail>>(ConvertFromMeasurementHeaderDtoGeneric).Cast<IMeasurementHeader<IEeVeeMeasurementDetail>>());

            }
            if (measurement.textNotes != null)
            {
                result.AddTextNote(measurement.textNotes.ConvertAll<ITextNote>(ConvertFromDto));
            }

            return result;
        }

        /// <summary>
        /// Copies the same header fields as ConvertFromDto(MeasurementHeaderDto), without the
        /// image-type switch or any path handling. When eeveeMeasurementDetail is present,
        /// PrepareEeVeeMeasurementDetail adds one detail that takes this header's ObjectStatusId,
        /// which is why that id is assigned first.
        /// </summary>
        public IMeasurementHeader<IEeVeeMeasurementDetail> ConvertFromMeasurementHeaderDtoGeneric(MeasurementHeaderDto measurementHeaderDto)
        {
            var result = new MeasurementHeader<IEeVeeMeasurementDetail>();

            result.MeasurementHeaderId = measurementHeaderDto.measHeaderId;
            result.MeasTypeId = measurementHeaderDto.measTypeId;
            result.MeasurementType = _measurementService.GetMeasurementTypeById(measurementHeaderDto.measTypeId);
            result.UserAccountId = measurementHeaderDto.userAccountId;
            result.CaptureDate = ConvertTicksToDateTime(measurementHeaderDto.captureDate);
            result.CaptureModeId = measurementHeaderDto.captureModeId;
            result.MeasTestId = measurementHeaderDto.measTestId;
            result.WorkOrderId = measurementHeaderDto.workOrderId;
            result.TestPointId = measurementHeaderDto.testPointId;
            result.DeviceId = measurementHeaderDto.deviceId;
            result.MeasurementGroupId = measurementHeaderDto.measGroupId;
            result.PhaseNum = measurementHeaderDto.phaseNum;
            result.CreatedDate = measurementHeaderDto.createdDate != null ? ConvertTicksToDateTime(measurementHeaderDto.createdDate.Value) : DateTime.MinValue;
            result.ModifiedDate = measurementHeaderDto.modifiedDate != null ? ConvertTicksToDateTime(measurementHeaderDto.modifiedDate.Value) : result.CreatedDate;
            result.MeasurementDetailCount = measurementHeaderDto.measurementDetailCount;
            result.ObjectStatusId = measurementHeaderDto.objectStatusId;
            result.AssetId = measurementHeaderDto.assetId;
            result.AssetDescription = measurementHeaderDto.assetHierarchyDesc;
            result.AssetContainerDescription = measurementHeaderDto.containerHierarchyDesc;
            result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);

            if (measurementHeaderDto.eeveeMeasurementDetail != null)
            {
                PrepareEeVeeMeasurementDetail(measurementHeaderDto, result);
            }
            return result;
        }

        /// <summary>
        /// Rebuilds one EeVee detail. rampStatus "1" means RampOn, and any other value means off.
        /// The time limit and duration arrive as whole seconds in strings and are stored as
        /// TimeSpan text; for example, "90" becomes 00:01:30, and text that does not parse becomes
        /// 00:00:00. Temperature compensation and humidity become 0 when they do not parse. The
        /// readings are restored last, which also sets MeasurementHeaderId.
        /// </summary>
        public IEeVeeMeasurementDetail ConvertFromEeVeeMeasurementDetailsDto(EeveeMeasurementDetail eeVeeMeasurementDetailsDto, string modelName, string objectStatusId)
        {
            var result = new EeVeeMeasurementDetail();

            result.RampOn = eeVeeMeasurementDetailsDto.rampStatus == "1";
            int seconds;
            // The same seconds variable serves both parses; TryParse writes 0 into it on failure.
            int.TryParse(eeVeeMeasurementDetailsDto.timeLimit, out seconds);
            result.TimeLimit = TimeSpan.FromSeconds(seconds).ToString();
            int.TryParse(eeVeeMeasurementDetailsDto.duration, out seconds);
            result.TestDuration = TimeSpan.FromSeconds(seconds).ToString();
            // endedBy is an enum, and its name is stored as text. ConvertCnxMeasurementDetailToDto
            // parses it back with Enum.TryParse.
            result.ReasonForTestEnd = eeVeeMeasurementDetailsDto.endedBy.ToString();
            result.ReadingTag = eeVeeMeasurementDetailsDto.tagName;
            result.TestVoltage = eeVeeMeasurementDetailsDto.eeveeTestRange;
            result.Measured_PI = eeVeeMeasurementDetailsDto.piResult;
            result.Measured_DAR = eeVeeMeasurementDetailsDto.darResult;
            result.CreatedDate = ConvertTicksToDateTime(eeVeeMeasurementDetailsDto.createdDate);

            // A missing or zero modifiedDate is filled from the primary reading, writing into the
            // DTO itself. Without a primary reading, null converts to DateTime.MinValue and 0
            // converts to the epoch.
            if (eeVeeMeasurementDetailsDto.modifiedDate != null)
            {
                if(eeVeeMeasurementDetailsDto.modifiedDate == 0 && eeVeeMeasurementDetailsDto.primaryReading != null)
                {
                    eeVeeMeasurementDetailsDto.modifiedDate = eeVeeMeasurementDetailsDto.primaryReading.modifiedDate;
                }
            }
            else if (eeVeeMeasurementDetailsDto.primaryReading != null)
            {
                eeVeeMeasurementDetailsDto.modifiedDate = eeVeeMeasurementDetailsDto.primaryReading.modifiedDate;
            }

            result.ModifiedDate = ConvertTicksToDateTime(eeVeeMeasurementDetailsDto.modifiedDate);
            result.MeasurementDetailId = eeVeeMeasurementDetailsDto.eeveeMeasDetailId;
            result.ObjectStatusId = objectStatusId;
            result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);


            result.DeviceModelName = modelName;
            double temparatureCompansation;
            // Parsed with the current culture, which matches how ConvertCnxMeasurementDetailToDto
            // formats these values.
            double.TryParse(eeVeeMeasurementDetailsDto.temparatureCompansation, out temparatureCompansation);
            result.TemperatureCompensation = temparatureCompansation;

            double humidity;
            double.TryParse(eeVeeMeasurementDetailsDto.humidity, out humidity);
            result.Humidity = humidity;

            // Runs last and sets MeasurementHeaderId, which the DTO does not carry directly.
            PrepareCnxComplexReadings(eeVeeMeasurementDetailsDto, result);
            return result;
        }

        /// <summary>
        /// Outbound EeVee group. Text notes are filtered to those that are not Clean, with the same
        /// unassigned case as ConvertToMeasurementDtoWithOnlyHeader. Voice notes are not sent.
        /// Headers are converted only when includeHeader is true, and a null or empty header list
        /// gives an empty DTO list.
        /// </summary>
        public MeasurementDto ConvertCnxMeasurementToMeasurementDtoWithHeaderAndDetails(IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> measurementGroup, bool includeHeader)
        {
            var measurementDto = new MeasurementDto();

            measurementDto.measGroupId = measurementGroup.MeasurementGroupId;
            measurementDto.measurementHeaderCount = measurementGroup.MeasurementHeaderCount;
            measurementDto.textNotesCount = measurementGroup.TextNotesCount;
            measurementDto.equipmentId = measurementGroup.EquipmentId;
            measurementDto.organizationId = measurementGroup.OrganizationId;
            measurementDto.createdDate = ConvertDateTimeToTicks(measurementGroup.CreatedDate);
            measurementDto.modifiedDate = ConvertDateTimeToTicks(measurementGroup.ModifiedDate);
            measurementDto.objectStatusId = measurementGroup.ObjectStatusId;

            if (measurementGroup.TextNotes != null && measurementGroup.TextNotes.Count > 0)
            {
                IList<ITextNote> notes = measurementGroup.TextNotes.Where(x => x.DataStatus != LocalDataStatus.Clean).ToList();
                if (notes != null && notes.Count > 0)
                {
                    measurementDto.textNotes = notes.ToList().ConvertAll(ConvertToDto);
                }
            }
            else
            {
                measurementDto.textNotes = new List<TextNoteDto>();
            }

            if (includeHeader)
            {
                if (measurementGroup.MeasurementHeaders != null && measurementGroup.MeasurementHeaders.Count > 0)
                {
                    measurementDto.measurementHeader = measurementGroup.MeasurementHeaders.ToList().ConvertAll(ConvertCnxMeasurementHeaderToDto);
                }
                else
                {
                    measurementDto.measurementHeader = new List<MeasurementHeaderDto>();
                }
            }

            return measurementDto;
        }

        /// <summary>
        /// Sends only the first detail of the header, under eeveeMeasurementDetail; further details
        /// are not sent. Whenever a detail exists, deviceType is set to a fixed string and
        /// modelName to the detail's device model.
        /// </summary>
        public MeasurementHeaderDto ConvertCnxMeasurementHeaderToDto(IMeasurementHeader<IEeVeeMeasurementDetail> measurementHeader)
        {
            var headerDto = new MeasurementHeaderDto();

            headerDto.measHeaderId = measurementHeader.MeasurementHeaderId;
            headerDto.measTypeId = measurementHeader.MeasTypeId;
            headerDto.userAccountId = measurementHeader.UserAccountId;
            headerDto.captureDate = ConvertDateTimeToTicks(measurementHeader.CaptureDate);
            headerDto.captureModeId = measurementHeader.CaptureModeId;
            headerDto.measTestId = measurementHeader.MeasTestId;
            headerDto.workOrderId = measurementHeader.WorkOrderId;
            headerDto.testPointId = measurementHeader.TestPointId;
            headerDto.deviceId = measurementHeader.DeviceId;
            headerDto.measGroupId = measurementHeader.MeasurementGroupId;
            headerDto.phaseNum = measurementHeader.PhaseNum;
            headerDto.createdDate = ConvertDateTimeToTicks(measurementHeader.CreatedDate);
            headerDto.modifiedDate = ConvertDateTimeToTicks(measurementHeader.ModifiedDate);
            headerDto.measurementDetailCount = measurementHeader.MeasurementDetailCount;
            headerDto.objectStatusId = measurementHeader.ObjectStatusId;

            if (measurementHeader.MeasurementDetails != null && measurementHeader.MeasurementDetails.Count > 0)
            {
                var detail = measurementHeader.MeasurementDetails[0];
                if (detail != null)
                {
                    headerDto.assetId = detail.AssetId;
                    headerDto.assetHierarchyDesc = detail.AssetDescription;
                    headerDto.containerHierarchyDesc = detail.AssetContainerDescription;
                    // Replaces the value copied above: the test point is sent only when the detail
                    // has an asset.
                    headerDto.testPointId = detail.AssetId == null ? null : measurementHeader.TestPointId;
                    headerDto.deviceType = "SELMETRA 1555FC";
                    headerDto.modelName = detail.DeviceModelName;
                    headerDto.eeveeMeasurementDetail = ConvertCnxMeasurementDetailToDto(detail);
                }
            }
            return headerDto;
        }

        /// <summary>
        /// Packs an EeVee detail into its DTO. RampOn becomes "1" or "0". TimeSpan text becomes
        /// total seconds in the invariant culture; for example, 00:01:30 gives "90", and text that
        /// does not parse gives "0". Each measured quantity becomes its own MeasurementDetailDto
        /// sharing the detail's capture, created and modified times, while series readings keep
        /// their own capture time. Measured_PI and Measured_DAR are trimmed, so both must be
        /// non-null.
        /// </summary>
        public EeveeMeasurementDetail ConvertCnxMeasurementDetailToDto(IEeVeeMeasurementDetail measurementDetail)
        {
            var detailDto = new EeveeMeasurementDetail();
            string headerId = measurementDetail.MeasurementHeaderId;

            if (measurementDetail.RampOn)
            {
                detailDto.rampStatus = "1";
            }
            else
            {
                detailDto.rampStatus = "0";
            }

            TimeSpan timeSpan;
            TimeSpan.TryParse(measurementDetail.TimeLimit, out timeSpan);
            detailDto.timeLimit = timeSpan.TotalSeconds.ToString(CultureInfo.InvariantCulture);
            TimeSpan.TryParse(measurementDetail.TestDuration, out timeSpan);
            detailDto.duration = timeSpan.TotalSeconds.ToString(CultureInfo.InvariantCulture);

            ReasonForTestEnd reasonEnumValue;
            // An unknown reason name leaves reasonEnumValue at the enum's default value.
            Enum.TryParse(measurementDetail.ReasonForTestEnd, out reasonEnumValue);
            detailDto.endedBy = reasonEnumValue;
            detailDto.tagName = measurementDetail.ReadingTag;

            detailDto.createdDate = ConvertDateTimeToTicks(measurementDetail.CreatedDate);
            detailDto.modifiedDate = ConvertDateTimeToTicks(measurementDetail.ModifiedDate);

            detailDto.eeveeMeasDetailId = measurementDetail.MeasurementDetailId;
            detailDto.seriesReading = new List<MeasurementDetailDto>();
            detailDto.eeveeTestRange = measurementDetail.TestVoltage;
            detailDto.piResult = measurementDetail.Measured_PI.Trim();
            detailDto.darResult = measurementDetail.Measured_DAR.Trim();
            // Formatted with the current culture; the inbound double.TryParse uses the current
            // culture too.
            detailDto.temparatureCompansation = measurementDetail.TemperatureCompensation.ToString();
            detailDto.humidity = measurementDetail.Humidity.ToString();

            string objectStatusId = measurementDetail.ObjectStatusId;
            long capturedDateTicksValue = ConvertDateTimeToTicks(measurementDetail.CaptureDate);
            long? createdDateTicksValue = detailDto.createdDate;
            long? modifiedDateTicksValue = detailDto.modifiedDate;

            // Each reading has a fixed slot: resistance is primary, voltage secondary, current
            // tertiary, capacitance capacitanceReading. PrepareCnxComplexReadings reads them back
            // from the same slots. A reading whose conversion fails is sent as null.
            if (measurementDetail.Measured_Resistance != null)
            {
                detailDto.primaryReading = (ConvertCnxComplexDataToDto(capturedDateTicksValue, createdDateTicksValue,
                    modifiedDateTicksValue, objectStatusId, headerId, measurementDetail.Measured_Resistance));
            }

            if (measurementDetail.Measured_Voltage != null)
            {
                detailDto.secondaryReading = ConvertCnxComplexDataToDto(capturedDateTicksValue, createdDateTicksValue,
                    modifiedDateTicksValue, objectStatusId, headerId, measurementDetail.Measured_Voltage);
            }

            if (measurementDetail.Measured_Current != null)
            {
                detailDto.tertiaryReading = ConvertCnxComplexDataToDto(capturedDateTicksValue, createdDateTicksValue,
                    modifiedDateTicksValue, objectStatusId, headerId, measurementDetail.Measured_Current);
            }

            if (measurementDetail.Measured_Capacitance != null)
            {
                detailDto.capacitanceReading = ConvertCnxComplexDataToDto(capturedDateTicksValue, createdDateTicksValue,
                    modifiedDateTicksValue, objectStatusId, headerId, measurementDetail.Measured_Capacitance);
            }

            // Each series reading uses its own capture date. Readings whose conversion failed come
            // back null and are dropped, so the list can be shorter than the source.
            if (measurementDetail.Measured_SeriesReading != null && measurementDetail.Measured_SeriesReading.Any())
            {
                IEnumerable<MeasurementDetailDto> olist =
                    from d in measurementDetail.Measured_SeriesReading
                    select ConvertSeriesReadingComplexDataToDto(objectStatusId, headerId, d);

                detailDto.seriesReading = olist.Where(d => d != null).ToList();
            }

            return detailDto;
        }

        /// <summary>
        /// Turns one reading into a MeasurementDetailDto. Magnitude, state and unit are stored as
        /// integers in a dict object that is serialized into metaData, together with the sign and
        /// the number of decimal places; range and function are fixed at 0. measValue is the
        /// reading scaled by ten to the power of its magnitude, while measDisplayValue stays
        /// unscaled and rounded. Any failure, including a symbol missing from _magnitudeDictionary,
        /// is logged and returns null.
        /// </summary>
        private MeasurementDetailDto ConvertCnxComplexDataToDto(long captureDate, long? createdDate, long? modifiedDate,
            string objectStatusId, string headerId, ICnxComplexData cnxComplexData)
        {
            try
            {
                dict dict = new dict();
                dict.magnitude = new Inttype((int)(CnxUtils.Instance.ConvertMagnitudeStringToEnum(cnxComplexData.Magnitude)));
                dict.state = new Inttype((int)(CnxUtils.Instance.ConvertEeVeeStateCodeToFullStateCode(cnxComplexData.StateCode)));
                dict.unit = new Inttype((int)(CnxUtils.Instance.ConvertUnitSymbolToEnum(cnxComplexData.Unit)));
                dict.range = new Realtype(0);
                dict.function = new Inttype(0);

                decimal measValueDecimal;
                decimal measDisplayValueDecimal;

                // Fills isNegative and decimalPlaces in dict before it is serialized below.
                PrepareMeasAndMeasDisplayValue(cnxComplexData, dict, out measValueDecimal, out measDisplayValueDecimal);

                // For example, if the converter returns 3 for the magnitude and the reading is
                // 1.5, measValue is 1.5 × 10³ = 1500 while measDisplayValue stays 1.50.
                var powerConverted = CnxUtils.Instance.MagnitudeToPowerConverter(cnxComplexData.Magnitude);
                var measurementDetail = new MeasurementDetailDto
                {
                    measDetailId = cnxComplexData.MeasurementDetailId,
                    measHeaderId = headerId,
                    captureDate = captureDate,
                    createdDate = createdDate,
                    modifiedDate = modifiedDate,
                    measValue = measValueDecimal * (decimal)Math.Pow(10, powerConverted),
                    measDisplayValue = measDisplayValueDecimal,
                    metaData = SerializationUtils.Serialize(dict),
                    objectStatusId = objectStatusId,
                    measurementMagnitudeId = _magnitudeDictionary[cnxComplexData.Magnitude]
                };
                return measurementDetail;
            }
            catch (Exception e)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("ConvertCnxComplexDataToDto", e);
            }

            return null;
        }

        /// <summary>
        /// A series reading uses its own capture date for all three timestamps; the detail's dates
        /// are not used.
        /// </summary>
        private MeasurementDetailDto ConvertSeriesReadingComplexDataToDto(string objectStatusId, string headerId, ISeriesReadingComplexData cnxComplexData)
        {
            try
            {
                long capturedDateTicksValue = ConvertDateTimeToTicks(cnxComplexData.CaptureDate);

                return ConvertCnxComplexDataToDto(capturedDateTicksValue, capturedDateTicksValue, capturedDateTicksValue, objectStatusId, headerId, cnxComplexData);
            }
            catch (Exception e)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("ConvertSeriesReadingComplexDataToDto", e);
            }

            return null;
        }

        /// <summary>
        /// Sets the sign flag and the number of decimal places, and returns the value and a
        /// two-place display value as decimals. The count of places is the number of digits after
        /// the point in the invariant text of the double, with a minimum of 2. For example, 3.14159
        /// gives 5 places, measValue 3.14159 and display 3.14. 12.5 gives 2 places and 12.50, and 7
        /// gives 2 places and 7.00.
        /// </summary>
        private void PrepareMeasAndMeasDisplayValue(ICnxComplexData cnxComplexData, dict dict, out decimal measValueDecimal,
                    out decimal measDisplayValueDecimal)
        {
            double measValueDouble = cnxComplexData.Value;

            // Math.Sign returns -1 only for negative numbers, so zero counts as not negative. For
            // NaN, Math.Sign throws, and ConvertCnxComplexDataToDto catches the exception.
            if (Math.Sign(measValueDouble) == -1)
            {
                dict.isNegative = new Booltype(true);
            }
            else
            {
                dict.isNegative = new Booltype(false);
            }

            // Invariant culture guarantees a dot as the decimal separator, so splitting on '.'
            // finds the fraction digits.
            var valueSplit = measValueDouble.ToString(CultureInfo.InvariantCulture).Split('.');

            int decimalPlaceValue;
            if (valueSplit.Count() > 1)
            {
                int decimalPlaceLength = valueSplit[1].Length;

                // One fraction digit or none is widened to two places. The value is formatted as
                // N2 text and read back with decimal.TryParse under the current culture.
                if (decimalPlaceLength <= 1)
                {
                    decimalPlaceValue = 2;
                    decimal.TryParse(measValueDouble.ToString("N2"), out measValueDecimal);
                }
                else
                {
                    // With two or more fraction digits the double is cast to decimal directly, and
                    // the digit count is kept.
                    decimalPlaceValue = decimalPlaceLength;
                    measValueDecimal = (decimal)measValueDouble;
                }
            }
            else
            {
                decimalPlaceValue = 2;
                decimal.TryParse(measValueDouble.ToString("N2"), out measValueDecimal);
            }

            dict.decimalPlaces = new Inttype(decimalPlaceValue);

            // The display value is always two places, whatever decimalPlaces says.
            double displayValueDouble = Math.Round(measValueDouble, 2);
            decimal.TryParse(displayValueDouble.ToString("N2"), out measDisplayValueDecimal);
        }

        /// <summary>
        /// Puts the four readings back into the properties that ConvertCnxMeasurementDetailToDto
        /// read them from. The header id comes from the first reading present, in the order
        /// primary, secondary, tertiary, capacitance; with none present it stays an empty string. A
        /// reading that fails to decode is stored as null. Series readings are not restored here.
        /// </summary>
        private void PrepareCnxComplexReadings(EeveeMeasurementDetail eeVeeMeasurementDetailsDto, IEeVeeMeasurementDetail eeVeeMeasurementDetail)
        {
            string headerId = string.Empty;

            if (eeVeeMeasurementDetailsDto.primaryReading != null)
            {
                headerId = eeVeeMeasurementDetailsDto.primaryReading.measHeaderId;
                eeVeeMeasurementDetail.Measured_Resistance = PrepareCnxReadings(eeVeeMeasurementDetailsDto.primaryReading);
            }

            if (eeVeeMeasurementDetailsDto.secondaryReading != null)
            {
                if(string.IsNullOrEmpty(headerId))
                {
                    headerId = eeVeeMeasurementDetailsDto.secondaryReading.measHeaderId;
                }
                eeVeeMeasurementDetail.Measured_Voltage = PrepareCnxReadings(eeVeeMeasurementDetailsDto.secondaryReading);
            }

            if (eeVeeMeasurementDetailsDto.tertiaryReading != null)
            {
                if (string.IsNullOrEmpty(headerId))
                {
                    headerId = eeVeeMeasurementDetailsDto.tertiaryReading.measHeaderId;
                }
                eeVeeMeasurementDetail.Measured_Current = PrepareCnxReadings(eeVeeMeasurementDetailsDto.tertiaryReading);
            }

            if (eeVeeMeasurementDetailsDto.capacitanceReading != null)
            {
                if (string.IsNullOrEmpty(headerId))
                {
                    headerId = eeVeeMeasurementDetailsDto.capacitanceReading.measHeaderId;
                }
                eeVeeMeasurementDetail.Measured_Capacitance = PrepareCnxReadings(eeVeeMeasurementDetailsDto.capacitanceReading);
            }

            // Always assigned, even when empty, so it replaces any earlier value.
            eeVeeMeasurementDetail.MeasurementHeaderId = headerId;
        }

        /// <summary>
        /// Reverses ConvertCnxComplexDataToDto. It decodes the dict metadata and takes the
        /// magnitude symbol from it, or from the reverse table by measurementMagnitudeId when the
        /// metadata has none. measValue is then divided by ten to that power; for example, 1500
        /// with a power of 3 gives 1.5. A null measValue gives 0. Any failure, such as a missing
        /// unit or state entry, is logged and returns null.
        /// </summary>
        private ICnxComplexData PrepareCnxReadings(MeasurementDetailDto dto)
        {
            try
            {
                dict dict = SerializationUtils.Deserialize<dict>(dto.metaData);
                var unit = (Unit)dict.unit.Value;
                var utils = CnxUtils.Instance;
                string magnitudeSymbol;
                if (dict.magnitude != null)
                {
                    magnitudeSymbol = utils.ConvertMagnitudeEnumToSymbol((Magnitude)dict.magnitude.Value);
                }
                else
                {
                    // Used only when the metadata has no magnitude; an id missing from the table
                    // throws and is caught below.
                    magnitudeSymbol = _reverseMagnitudeDictionary[dto.measurementMagnitudeId];
                }
                var unitSymbol = utils.ConvertUnitEnumToSymbol(unit);
                var stateCode = utils.ConvertFullStateCodeToEeVeeStateCode((State)dict.state.Value);
                var powerConverted = CnxUtils.Instance.MagnitudeToPowerConverter(magnitudeSymbol);

                double value = 0;
                if (dto.measValue != null)
                {
                    value = (double)dto.measValue / Math.Pow(10, powerConverted);
                }

                if (dict.isNegative != null)
                {
                    bool isNegative;
                    // bool.TryParse accepts only true/false text, in any case. Anything else
                    // leaves isNegative false and the sign unchanged, so the scaled value keeps
                    // the sign it had.
                    bool.TryParse(dict.isNegative.Value, out isNegative);
                    if (isNegative)
                    {
                        value = -Math.Abs(value);
                    }
                }

                return new CnxComplexData(stateCode, magnitudeSymbol, unitSymbol, value);
            }
            catch (Exception e)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("PrepareCnxReadings : ", e);
            }

            return null;
        }

        /// <summary>
        /// Same decoding as PrepareCnxReadings, plus the capture date taken from the DTO, giving a
        /// SeriesReadingComplexData. Returns null on any failure.
        /// </summary>
        public ISeriesReadingComplexData PrepareCnxSeriesReadings(MeasurementDetailDto dto)
        {
            try
            {
                dict dict = SerializationUtils.Deserialize<dict>(dto.metaData);
                var unit = (Unit)dict.unit.Value;
                var utils = CnxUtils.Instance;
                string magnitudeSymbol;
                if (dict.magnitude != null)
                {
                    magnitudeSymbol = utils.ConvertMagnitudeEnumToSymbol((Magnitude)dict.magnitude.Value);
                }
                else
                {
                    magnitudeSymbol = _reverseMagnitudeDictionary[dto.measurementMagnitudeId];
                }
                var unitSymbol = utils.ConvertUnitEnumToSymbol(unit);
                var stateCode = utils.ConvertFullStateCodeToEeVeeStateCode((State)dict.state.Value);
                var powerConverted = CnxUtils.Instance.MagnitudeToPowerConverter(magnitudeSymbol);

                double value = 0;
                DateTime captureDate = ConvertTicksToDateTime(dto.captureDate);
                if (dto.measValue != null)
                {
                    value = (double)dto.measValue / Math.Pow(10, powerConverted);
                }

                if (dict.isNegative != null)
                {
                    bool isNegative;
                    bool.TryParse(dict.isNegative.Value, out isNegative);
                    if (isNegative)
                    {
                        value = -Math.Abs(value);
                    }
                }

                return new SeriesReadingComplexData(stateCode, magnitudeSymbol, unitSymbol, value, captureDate);
            }
            catch (Exception e)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("PrepareCnxSeriesReadings : ", e);
            }

            return null;
        }

        /// <summary>
        /// The model comes from modelName, else deviceType, else an empty string. Exactly one EeVee
        /// detail is then built from the DTO and added to the header, with the header's
        /// ObjectStatusId.
        /// </summary>
        private void PrepareEeVeeMeasurementDetail(MeasurementHeaderDto measurementHeaderDto, IMeasurementHeader<IEeVeeMeasurementDetail> measurementHeader)
        {
            string model;
            if (!string.IsNullOrEmpty(measurementHeaderDto.modelName))
            {
                model = measurementHeaderDto.modelName;
            }
            else if (!string.IsNullOrEmpty(measurementHeaderDto.deviceType))
            {
                model = measurementHeaderDto.deviceType;
            }
            else
            {
                model = string.Empty;
            }

            IList<IEeVeeMeasurementDetail> result = new List<IEeVeeMeasurementDetail>
            {
                ConvertFromEeVeeMeasurementDetailsDto(measurementHeaderDto.eeveeMeasurementDetail, model, measurementHeader.ObjectStatusId)
            };

            measurementHeader.AddMeasurementDetails(result);
        }

        /// <summary>
        /// Header-aware detail converter used by ConvertFromDto(MeasurementHeaderDto). Metadata and
        /// values get the same unit handling as the standalone converter, and ModelName and
        /// DeviceType come from the header DTO. In service mode the path comes from the header
        /// owner's cloud folder. If no folder record matches the user, or the name leads outside
        /// the folder, MeasFilePath is left unset. OriginalFileName is set by the caller.
        /// </summary>
        public MeasurementDetail ConvertFromMeasurementDetailDto(MeasurementDetailDto measurementDetail, MeasurementHeaderDto headerDto)
        {
            var result = new MeasurementDetail();

            result.MeasDetailId = measurementDetail.measDetailId;
            result.MeasHeaderId = measurementDetail.measHeaderId;
            result.MeasurementMagnitudeId = measurementDetail.measurementMagnitudeId;
            result.CaptureDate = ConvertTicksToDateTime(measurementDetail.captureDate);
            result.AggregationTypeId = measurementDetail.aggregationTypeId;
            result.MeasFile = measurementDetail.measFile;
            result.AnnotMeasFile = measurementDetail.annotMeasFile;

            result.CreatedDate = measurementDetail.createdDate != null ? ConvertTicksToDateTime(measurementDetail.createdDate.Value) : DateTime.MinValue;
            result.ModifiedDate = measurementDetail.modifiedDate != null ? ConvertTicksToDateTime(measurementDetail.modifiedDate.Value) : result.CreatedDate;
            result.ObjectStatusId = measurementDetail.objectStatusId;
            result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);

            // Rewrites the stored unit first, but the conversion unit below is read from the
            // original string, as in ConvertFromDto(MeasurementDetailDto).
            string metaDataXml = ChangeMetaDataUnitToCelsius(measurementDetail.metaData);

            result.MetaData = metaDataXml;

            var unit = GetTemperatureUnitFromMetaData(measurementDetail.metaData);

            TemperatureUnit unitValue = _enumMappingService.GetTemperatureUnitFromMetaData(unit);

            result.MeasValue = measurementDetail.measValue != null ?
                Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, unitValue, (double)measurementDetail.measValue) : 0.0;

            result.MeasDisplayValue = measurementDetail.measDisplayValue != null ?
                Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, unitValue, (double)measurementDetail.measDisplayValue) : 0.0;

            result.MaxMeasValue = measurementDetail.maxMeasValue != null ? Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, unitValue, measurementDetail.maxMeasValue.Value) : 0.0;
            result.MinMeasValue = measurementDetail.minMeasValue != null ? Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, unitValue, measurementDetail.minMeasValue.Value) : 0.0;
            

            result.ModelName = headerDto.modelName;
            result.DeviceType = headerDto.deviceType;
            if (!FileUtils.IsService)
            {
                result.MeasFilePath = FileUtils.GetLocalFilePath(_settingsManager.MeasurementsFolder, result.MeasFile);
            }
            else
            {
                // Uses headerDto.measFileName, so every detail of the header gets the same local
                // path.
                PrepareMeasurementFilePath(headerDto, result);
            }

            result.OriginalFileHash = result.MeasFileHash = measurementDetail.md5Hash;

            return result;
        }

        /// <summary>
        /// Where the thermal DTO carries zero or null, the header's value is used instead: the
        /// capture date when it is 0, and the created and modified dates when they are null or 0,
        /// with DateTime.MinValue as the last fallback. A missing status id defaults to the Active
        /// id. Min and max values are not carried, and the hash comes from imageMd5. For example, a
        /// detail createdDate of 0 with a header createdDate of 1000 gives one second after the
        /// epoch.
        /// </summary>
        public MeasurementDetail ConvertFromBleThermalMeasurementDetailDto(BleThermalMeasurementDetailDto bleMeasurementDetail, MeasurementHeaderDto headerDto)
        {
            var result = new MeasurementDetail();

            result.MeasDetailId = bleMeasurementDetail.measDetailId;
            result.MeasHeaderId = bleMeasurementDetail.measHeaderId;
            result.CaptureDate = ConvertTicksToDateTime(bleMeasurementDetail.captureDate != 0 ? bleMeasurementDetail.captureDate : headerDto.captureDate);
            result.AggregationTypeId = bleMeasurementDetail.aggregationTypeId;
            result.MeasFile = bleMeasurementDetail.measFile;
            result.CreatedDate = (bleMeasurementDetail.createdDate != null && bleMeasurementDetail.createdDate.Value != 0) ? ConvertTicksToDateTime(bleMeasurementDetail.createdDate.Value) : ((headerDto.createdDate != null && headerDto.createdDate.Value != 0) ? ConvertTicksToDateTime(headerDto.createdDate.Value) : DateTime.MinValue);
            result.ModifiedDate = (bleMeasurementDetail.modifiedDate != null && bleMeasurementDetail.modifiedDate.Value != 0) ? ConvertTicksToDateTime(bleMeasurementDetail.modifiedDate.Value) : ((headerDto.modifiedDate != null && headerDto.modifiedDate.Value != 0) ? ConvertTicksToDateTime(headerDto.modifiedDate.Value) : DateTime.MinValue);
            result.ObjectStatusId = bleMeasurementDetail.objectStatusId;

            // Gives GuessObjectStatusFromId a valid id when the thermal DTO left out its status.
            if (string.IsNullOrEmpty(result.ObjectStatusId))
            {
                result.ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active);
            }
            result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);

            string metaDataXml = ChangeMetaDataUnitToCelsius(bleMeasurementDetail.metaData);

            result.MetaData = metaDataXml;

            var unit = GetTemperatureUnitFromMetaData(bleMeasurementDetail.metaData);

            TemperatureUnit unitValue = _enumMappingService.GetTemperatureUnitFromMetaData(unit);

            // Same conversion between Celsius and the recorded unit as ordinary details; a missing
            // value becomes 0.0.
            result.MeasValue = bleMeasurementDetail.measValue != null ?
                Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, unitValue, (double)bleMeasurementDetail.measValue) : 0.0;

            result.MeasDisplayValue = bleMeasurementDetail.measDisplayValue != null ?
                Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, unitValue, (double)bleMeasurementDetail.measDisplayValue) : 0.0;


            result.ModelName = headerDto.modelName;
            result.DeviceType = headerDto.deviceType;
            if (!FileUtils.IsService)
            {
                result.MeasFilePath = FileUtils.GetLocalFilePath(_settingsManager.MeasurementsFolder, result.MeasFile);
            }
            else
            {
                PrepareMeasurementFilePath(headerDto, result);
            }

            result.OriginalFileHash = result.MeasFileHash = bleMeasurementDetail.imageMd5;

            return result;
        }

        /// <summary>
        /// Resolves the data access factory through the Catel service locator attached to this
        /// object and picks the folder record whose UserId equals the header's userAccountId. The
        /// file goes under DocumentPath, ParentFolder, MailIdFolder and CloudFolder, named by the
        /// header's measFileName. The user directory is created when missing. A rejected path or a
        /// missing user record leaves the detail unchanged.
        /// </summary>
        private void PrepareMeasurementFilePath(MeasurementHeaderDto headerDto, IMeasurementDetail detail)
        {
            var user = Catel.IoC.ServiceLocatorExtensions.ResolveType<IDatabaseAccessFactory>(
                        Catel.IoC.ObjectExtensions.GetServiceLocator(this)).GetDataAccessLayer<IFileManagementDataAccessLayer>().GetUserFolderInformation()
                        .FirstOrDefault(x => x.UserId == headerDto.userAccountId);

            if (user != null)
            {
                var filepath = string.Empty;
                // Only this user directory is created; the cloud subfolder below it is not.
                string path = Path.Combine(FileUtils.DocumentPath, user.ParentFolder, user.MailIdFolder);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                string cloudFolder = Path.Combine(path, user.CloudFolder);
                filepath = FileUtils.GetLocalFilePath(cloudFolder, headerDto.measFileName);
                // Rejects names that resolve outside cloudFolder, such as ones with .. segments.
                // The detail then gets no local path and is not marked as a cloud measurement.
                if (!IsWithinFolder(cloudFolder, filepath))
                {
                    return;
                }
                detail.MeasFilePath = filepath;
                // The cloud flag is set only after a checked path has been assigned.
                detail.FcCloudMeasurement = FcCloudMeasurement.Yes;
            }
        }

        /// <summary>
        /// Builds the group DTO for an acoustic measurement, with at most one header. The
        /// organization id comes from the argument, not the group. Text and photo notes are
        /// filtered to those that are not Clean; a list where every note is Clean leaves its field
        /// unassigned, and a null or empty list gives an empty one. The header is sent only when
        /// includeHeader is true and the group has an acoustic detail.
        /// </summary>
        public MeasurementDto ConvertToAcousticMeasurementDto(IAcousticMeasurementGroup measurementGroup, bool includeHeader, string organizationId)
        {
            var measurementDto = new MeasurementDto();

            measurementDto.measGroupId = measurementGroup.MeasurementGroupId;
            measurementDto.voiceNotesCount = measurementGroup.VoiceNotesCount;
            measurementDto.textNotesCount = measurementGroup.TextNotesCount;
            measurementDto.equipmentId = measurementGroup.EquipmentId;
            measurementDto.organizationId = organizationId;
            measurementDto.createdDate = ConvertDateTimeToTicks(measurementGroup.CreatedDate);
            measurementDto.modifiedDate = ConvertDateTimeToTicks(measurementGroup.ModifiedDate);
            measurementDto.objectStatusId = measurementGroup.ObjectStatusId;

            //Text notes
            if (measurementGroup.TextNotes != null && measurementGroup.TextNotes.Any() )
            {
                IList<ITextNote> notes = measurementGroup.TextNotes.Where(x => x.DataStatus != LocalDataStatus.Clean).ToList();
                if (notes != null && notes.Any())
                {
                    measurementDto.textNotes = notes.ToList().ConvertAll(ConvertToDto);
                }
            }
            else
            {
                measurementDto.textNotes = new List<TextNoteDto>();
            }
            //Photo notes
            if (measurementGroup.PhotoNotes != null && measurementGroup.PhotoNotes.Any())
            {
                IList<IPhotoNote> notes = measurementGroup.PhotoNotes.Where(x => x.DataStatus != LocalDataStatus.Clean).ToList();
                if (notes != null && notes.Any())
                {
                    measurementDto.photoNotes = (notes.ToList().ConvertAll(ConvertToDto));
                }
            }
            else
            {
                measurementDto.photoNotes = new List<PhotoNoteDto>();
            }
            if (includeHeader)
            {
                if (measurementGroup.AcousticMeasurementDetail != null)
                {
                    // The only caller of the header builder, and it checks that the acoustic
                    // detail is non-null first.
                    measurementDto.measurementHeader = new List<MeasurementHeaderDto>(){ConvertToAcousticMeasurementHeaderDto(measurementGroup, true)};
                }
            }

            return measurementDto;
        }

        /// <summary>
        /// Flattens the group fields into a header DTO and, when collections are included, builds
        /// the single acoustic detail DTO. The detail's metadata is read from Metadata.json in the
        /// folder of the image or video path and serialized again through
        /// AcousticMeasurementJsonData, so only fields known to that type are sent. measFileName
        /// becomes the part of LocalFilePath after the cloud folder marker, with forward slashes.
        /// </summary>
        private MeasurementHeaderDto ConvertToAcousticMeasurementHeaderDto(IAcousticMeasurementGroup measurementGroup, bool includeCollections)
        {
            var headerDto = new MeasurementHeaderDto();

            headerDto.measHeaderId = measurementGroup.MeasurementHeaderId;
            // MeasurementType must be set on the group, since its id is read without a null check.
            headerDto.measTypeId = measurementGroup.MeasurementType.MeasurementTypeId;
            headerDto.userAccountId = measurementGroup.UserAccountId;
            headerDto.deviceId = measurementGroup.DeviceId;
            headerDto.measGroupId = measurementGroup.MeasurementGroupId;
            headerDto.createdDate = ConvertDateTimeToTicks(measurementGroup.CreatedDate);
            headerDto.modifiedDate = ConvertDateTimeToTicks(measurementGroup.ModifiedDate);
            headerDto.objectStatusId = measurementGroup.ObjectStatusId;

            if (!string.IsNullOrEmpty(headerDto.measFileName))
            {
                headerDto.measFileName = headerDto.measFileName.Replace("\\", "/");
            }

            headerDto.assetId = measurementGroup.AssetId;
            headerDto.assetHierarchyDesc = measurementGroup.AssetDescription;
            headerDto.containerHierarchyDesc = measurementGroup.AssetContainerDescription;
            headerDto.testPointId = null;
            // The model name is sent as both deviceType and modelName.
            headerDto.deviceType = measurementGroup.AcousticMeasurementDetail.ModelName;
            headerDto.modelName = measurementGroup.AcousticMeasurementDetail.ModelName;

            if (includeCollections && measurementGroup.AcousticMeasurementDetail != null)
            {
                AcousticMeasurementDetailDto measurementDetailDto = new AcousticMeasurementDetailDto();

                measurementDetailDto.detailId = measurementGroup.AcousticMeasurementDetail.MeasurementDetailId;
                measurementDetailDto.headerId = measurementGroup.MeasurementHeaderId;
                measurementDetailDto.createdDate = ConvertDateTimeToTicks(measurementGroup.CreatedDate);
                measurementDetailDto.modifiedDate = ConvertDateTimeToTicks(measurementGroup.ModifiedDate);
                measurementDetailDto.objectStatusId = measurementGroup.ObjectStatusId;
                measurementDetailDto.measFile = measurementGroup.AcousticMeasurementDetail.MeasFile;
                // The header also carries the file and capture date, taken from the acoustic
                // detail.
                headerDto.measFile = measurementDetailDto.measFile;
                headerDto.captureDate = ConvertDateTimeToTicks(measurementGroup.AcousticMeasurementDetail.CaptureDate);
                //Metadata
                string directoryLocation = Path.GetDirectoryName(measurementGroup.AcousticMeasurementDetail.ImageOrVideoPath);
                // The file contents are parsed into AcousticMeasurementJsonData and serialized
                // again on the next line.
                var acousticMeasurementJsonData = JsonConvert.DeserializeObject<AcousticMeasurementJsonData>(_fileUtilInstance.ReadFileContents(_fileUtilInstance.Combine(directoryLocation, "Metadata.json")));
                measurementDetailDto.metaData = JsonConvert.SerializeObject(acousticMeasurementJsonData);

                //Relative Path
                string[] strArray = measurementGroup.AcousticMeasurementDetail.LocalFilePath.Split(new string[] { "FC Cloud" }, StringSplitOptions.RemoveEmptyEntries);
                string relativePath = string.Empty;
                // Split removes empty parts, and the text after the marker still starts with a
                // separator, which Substring(1) drops. For example, C:\Data\<marker>\Site\a.bin
                // splits into C:\Data\ and \Site\a.bin, giving Site/a.bin. Without the marker
                // there is a single part and measFileName stays unset.
                if (strArray.Count() > 1 && !string.IsNullOrEmpty(strArray[1]))
                {
                    relativePath = strArray[1].Substring(1);
                    relativePath = relativePath.Replace("\\", "/");
                }

                if (!string.IsNullOrEmpty(relativePath))
                {
                    headerDto.measFileName = relativePath;
                }

                headerDto.acousticMeasurementDetail = (measurementDetailDto);
            }

            return headerDto;
        }

        /// <summary>
        /// Rebuilds an acoustic group from the first header of the DTO only. The header's dates and
        /// status overwrite the group-level values set just before. The measurement type is built
        /// locally from the type id, with empty names and the AcousticMeasurement category, instead
        /// of being looked up in reference data. The detail is built with fileDownloaded false, so
        /// notes and PRPD renames are not done here.
        /// </summary>
        public IAcousticMeasurementGroup ConvertFromAcousticMeasurementDto(MeasurementDto measurement, IServiceHelperUtils serviceHelperUtils)
        {
            var server = serviceHelperUtils;
            IAcousticMeasurementGroup result = new AcousticMeasurementGroup();

            result.MeasurementGroupId = measurement.measGroupId;
            result.EquipmentId = measurement.equipmentId;
            result.OrganizationId = measurement.organizationId;
            result.CreatedDate = measurement.createdDate != null ? ConvertTicksToDateTime(measurement.createdDate.Value) : DateTime.MinValue;
            // Without a modifiedDate the property keeps its current value; the header block below
            // replaces it whenever a header exists.
            result.ModifiedDate = measurement.modifiedDate != null ? ConvertTicksToDateTime(measurement.modifiedDate.Value) : result.ModifiedDate;
            result.ObjectStatusId = measurement.objectStatusId;
            result.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(result.ObjectStatusId);

            if (measurement.measurementHeader != null && measurement.measurementHeader.Any())
            {
                var headerDto = measurement.measurementHeader.First();
                result.MeasurementHeaderId = headerDto.measHeaderId;
                result.MeasurementType = new MeasurementType(headerDto.measTypeId, string.Empty, string.Empty,
                    string.Empty, string.Empty, null, null);
                result.MeasurementType.MeasurementCategory = MeasurementCategory.AcousticMeasurement;
                result.MeasTypeId = headerDto.measTypeId;
                result.UserAccountId = headerDto.userAccountId;
                result.DeviceId = headerDto.deviceId;
                result.MeasurementGroupId = headerDto.measGroupId;
                // The nullable overload turns a missing header date into DateTime.MinValue, which
                // replaces the group dates.
                result.CreatedDate = ConvertTicksToDateTime(headerDto.createdDate);
                result.ModifiedDate = ConvertTicksToDateTime(headerDto.modifiedDate);
                result.ObjectStatusId = headerDto.objectStatusId;
                result.AssetId = headerDto.assetId;
                result.AssetDescription = headerDto.assetHierarchyDesc;
                result.AssetContainerDescription = headerDto.containerHierarchyDesc;

                if (headerDto.acousticMeasurementDetail != null)
                {
                    result.AcousticMeasurementDetail = ConvertFromAcousticMeasurementHeaderDto(result, headerDto, server);
                }
            }

            if (measurement.textNotes != null)
            {
                result.AddTextNote(measurement.textNotes.ConvertAll(ConvertFromDto));
            }

            if (measurement.photoNotes != null)
            {
                result.AddPhotoNote(measurement.photoNotes.ConvertAll(ConvertFromDto));
            }

            return result;
        }

        /// <summary>
        /// Builds the acoustic detail. It copies ids and status from the group, resolves the local
        /// file under the user's cloud folder, then passes the JSON metadata and a folder derived
        /// from the detail id to AcousticMeasurementJsonToModelConverter, which returns the filled
        /// detail. When fileDownloaded is true, text and photo notes are also created, the photo
        /// files renamed, and the PRPD plot files renamed to their plot ids.
        /// </summary>
        public IAcousticMeasurementDetail ConvertFromAcousticMeasurementHeaderDto(IAcousticMeasurementGroup result, MeasurementHeaderDto headerDto, IServiceHelperUtils serviceHelperUtils, bool fileDownloaded = false)
        {
            IAcousticMeasurementDetail detail = new AcousticMeasurementDetail();

            detail.CreatedDate = result.CreatedDate;
            detail.ModifiedDate = result.ModifiedDate;
            detail.MeasurementDetailId = headerDto.acousticMeasurementDetail.detailId;
            detail.MeasurementHeaderId = headerDto.measHeaderId;
            detail.ObjectStatusId = result.ObjectStatusId;
            detail.ObjectStatus = result.ObjectStatus;
            detail.MeasFile = headerDto.acousticMeasurementDetail.measFile;

            detail.ModelName = headerDto.modelName;

            // Runs before the JSON converter, which receives this detail with its path and file
            // already set.
            PrepareAcousticMeasurementFilePath(headerDto, detail);
            AcousticMeasurementJsonData acousticMeasurementJsonData = JsonConvert.DeserializeObject<AcousticMeasurementJsonData>(headerDto.acousticMeasurementDetail.metaData);
            // The local folder depends on MeasurementDetailId, which is assigned above.
            string measurementFolder = serviceHelperUtils.ConstructAcousticMeasurementsLocalPath(detail.MeasurementDetailId);
            IAcousticMeasurementJsonToModelConverter acousticMeasurementJsonToModelConverter = new AcousticMeasurementJsonToModelConverter(_fileUtilInstance);
            // detail is replaced by the converter's return value; everything after this uses that
            // object.
            detail = acousticMeasurementJsonToModelConverter.ConvertJsonObjectToDetailModel(detail, acousticMeasurementJsonData, measurementFolder);
         
            if (fileDownloaded)
            {
                // The survey date from the converted detail stamps the new notes, so this block
                // relies on the converter having set AcousticMeasurementSurvey.
                DateTime surveyDate = detail.AcousticMeasurementSurvey.SurveyDate;
                detail.AcousticMeasurementTextNotes = acousticMeasurementJsonToModelConverter.CreateAcousticMeasurementTextNotes(acousticMeasurementJsonData, result.UserAccountId, surveyDate, measurementFolder);
                detail.AcousticMeasurementPhotoNotes = acousticMeasurementJsonToModelConverter.CreateAcousticMeasurementPhotoNotes(acousticMeasurementJsonData.PhotoNotes, measurementFolder, surveyDate);
                // Renaming follows note creation because it works on the photo notes just created.
                acousticMeasurementJsonToModelConverter.RenameExtractedPhotoNotes(detail.AcousticMeasurementPhotoNotes, measurementFolder);
                // PRPD plot also need to renamed next.
                RenameExtractedPrpdPlots(detail.AcousticMeasurementPlots, measurementFolder);
            }

            return detail;
        }
        /// <summary>
        /// Renames each plot's CSV and image inside measurementFolder to the plot id plus the
        /// original extension. For example, PlotId p1 with data.csv and data.png gives p1.csv and
        /// p1.png. An empty name skips only that file, and a null or empty plot list does nothing.
        /// </summary>
        public void RenameExtractedPrpdPlots(IList<IAcousticMeasurementPlot> acousticMeasurementPlots, string measurementFolder)
        {
            if (acousticMeasurementPlots != null && acousticMeasurementPlots.Any())
            {
                foreach(var prpdPlot in acousticMeasurementPlots)
                {
                    if (!string.IsNullOrEmpty(prpdPlot.PrpdCsvName))
                    {
                        var csvExtension = Path.GetExtension(prpdPlot.PrpdCsvName);
                        var renamedCsvPath = _fileUtilInstance.Combine(measurementFolder, prpdPlot.PlotId + csvExtension);
                        FileUtils.RenameFile(_fileUtilInstance.Combine(measurementFolder, prpdPlot.PrpdCsvName), renamedCsvPath);
                    }

                    if(!string.IsNullOrEmpty(prpdPlot.PrpdImageName))
                    {
                        var prpdExtension = Path.GetExtension(prpdPlot.PrpdImageName);
                        var renamedPrpdPath = _fileUtilInstance.Combine(measurementFolder, prpdPlot.PlotId + prpdExtension);
                        FileUtils.RenameFile(_fileUtilInstance.Combine(measurementFolder, prpdPlot.PrpdImageName), renamedPrpdPath);
                    }
                }
            }
        }

        /// <summary>
        /// Same user folder lookup and containment check as PrepareMeasurementFilePath, but it sets
        /// LocalFilePath and also copies measFile from the header DTO. When the path is rejected or
        /// no user record matches, the detail keeps the values its caller set.
        /// </summary>
        private void PrepareAcousticMeasurementFilePath(MeasurementHeaderDto headerDto, IAcousticMeasurementDetail detail)
        {
            var user = Catel.IoC.ServiceLocatorExtensions.ResolveType<IDatabaseAccessFactory>(
                        Catel.IoC.ObjectExtensions.GetServiceLocator(this)).GetDataAccessLayer<IFileManagementDataAccessLayer>().GetUserFolderInformation()
                        .FirstOrDefault(x => x.UserId == headerDto.userAccountId);

            if (user != null)
            {
                string filepath = string.Empty;
                string path = Path.Combine(FileUtils.DocumentPath, user.ParentFolder, user.MailIdFolder);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                string cloudFolder = Path.Combine(path, user.CloudFolder);
                filepath = FileUtils.GetLocalFilePath(cloudFolder, headerDto.measFileName);
                if (!IsWithinFolder(cloudFolder, filepath))
                {
                    return;
                }
                detail.LocalFilePath = filepath;
                detail.MeasFile = headerDto.measFile;
                detail.FcCloudMeasurement = FcCloudMeasurement.Yes;
            }
        }

        /// <summary>
        /// Returns true when path, after full-path normalization, equals baseFolder or lies below
        /// it, ignoring case. An empty path counts as inside, and an empty base folder means the
        /// current directory. Any exception from GetFullPath, such as invalid characters, returns
        /// false.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return true;
            }

            try
            {
                // Trailing separators are trimmed on both sides, so C:\a\ and C:\a compare equal.
                string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                // Adding the separator before StartsWith stops C:\data2\x from matching the root
                // C:\data.
                return fullPath.Equals(root, StringComparison.OrdinalIgnoreCase)
                    || fullPath.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps a server report record to report metadata without any content. An empty title
        /// becomes "Report", and both dates are converted from epoch milliseconds to UTC.
        /// </summary>
        public INonDevExpressReportData ConvertFromReportDto(ReportDTO reportDto)
        {
            INonDevExpressReportData converted = new NonDevExpressReportData();
            converted.Id = reportDto.reportId;
            converted.Name = string.IsNullOrEmpty(reportDto.coverTitle) ? "Report" : reportDto.coverTitle;
            converted.ReportTypeId = reportDto.reportTypeId;
            converted.CreationTime = ConvertTicksToDateTime(reportDto.createdDate);
            converted.CreatedBy = reportDto.createdBy;
            converted.LastModifiedTime = ConvertTicksToDateTime(reportDto.modifiedDate);
            converted.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(reportDto.objectStatusId);
            converted.OrganizationId = reportDto.organizationId;
            converted.PdfDataFile = reportDto.pdfDataFile;

            return converted;
        }
    }
}
