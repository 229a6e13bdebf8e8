/*
 * Plain data shapes for measurement groups and the records nested inside them, read from web API
 * responses such as MeasurementGroupResponseDto. A MeasurementDto holds lists of headers, voice,
 * text and photo notes and tests, and each MeasurementHeaderDto holds its own detail list beside
 * several device-specific detail fields. Records point to each other through string ids such as
 * measGroupId and measHeaderId rather than object references. The file also holds NewReportDTO, a
 * report record with DateTime and byte content, and MeasurementDetailBatchDTO, which wraps a batch
 * of details. None of these types has logic, so counts and ids stay consistent only if the code
 * filling them keeps them so.
 */
using System;
using System.Collections.Generic;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.WebApiClients
{
    public class MeasurementDto
    {
        public string measGroupId { get; set; }
        public List<MeasurementHeaderDto> measurementHeader { get; set; }
        /// <summary>
        /// Each count is a separate settable field; nothing here keeps it equal to the size of the
        /// matching list, and the list itself may be null.
        /// </summary>
        public int measurementHeaderCount { get; set; }
        public List<VoiceNoteDto> voiceNotes { get; set; }
        public int voiceNotesCount { get; set; }
        public List<TextNoteDto> textNotes { get; set; }
        public int textNotesCount { get; set; }
        public List<MeasurementTestDto> measurementTests { get; set; }
        public string equipmentId { get; set; }
        public string organizationId { get; set; }
        /// <summary>
        /// Timestamps are nullable longs, so an absent value stays null rather than becoming 0.
        /// </summary>
        public long? createdDate { get; set; }
        public long? modifiedDate { get; set; }
        public string objectStatusId { get; set; }
        public List<PhotoNoteDto> photoNotes { get; set; }
    }

    public class MeasurementHeaderDto
    {
        public string measHeaderId { get; set; }
        public string measTypeId { get; set; }
        public string userAccountId { get; set; }
        /// <summary>
        /// Non-nullable, unlike createdDate and modifiedDate, so a missing value reads as 0.
        /// </summary>
        public long captureDate { get; set; }
        public string captureModeId { get; set; }
        public string measTestId { get; set; }
        public string workOrderId { get; set; }
        public string testPointId { get; set; }
        public string deviceId { get; set; }
        public string measGroupId { get; set; }
        /// <summary>
        /// Nullable short; null when no phase number is set.
        /// </summary>
        public short? phaseNum { get; set; }
        public long? createdDate { get; set; }
        public long? modifiedDate { get; set; }
        /// <summary>
        /// Generic details; the eevee, BLE thermal and acoustic details sit in their own fields
        /// beside this list, so code reading a header may need to check several of them.
        /// </summary>
        public List<MeasurementDetailDto> measurementDetail { get; set; }
        public EeveeMeasurementDetail eeveeMeasurementDetail { get; set; }
        public int measurementDetailCount { get; set; }
        public string objectStatusId { get; set; }
        public string assetId { get; set; }
        public string assetHierarchyDesc { get; set; }
        public string containerHierarchyDesc { get; set; }
        public string deviceType { get; set; }
        public string modelName { get; set; }
        public string measFileName { get; set; }
        public List<BleThermalMeasurementDetailDto> bleThermalMeasurementDetail { get; set; }

        public AcousticMeasurementDetailDto acousticMeasurementDetail { get; set; }

        public string measFile { get; set; }
    }

    /// <summary>
    /// Voice note attached to another record through objectId and objectType rather than a typed
    /// reference.
    /// </summary>
    public class VoiceNoteDto
    {
        public string voiceNoteId { get; set; }
        public string voiceNoteName { get; set; }
        public string voiceNoteFile { get; set; }
        /// <summary>
        /// Non-nullable int, so an absent duration reads as 0.
        /// </summary>
        public int duration { get; set; }
        public string objectId { get; set; }
        public string objectType { get; set; }
        public string objectStatusId { get; set; }
        public long? createdDate { get; set; }
        public long? modifiedDate { get; set; }
    }

    /// <summary>
    /// Text note linked the same way as VoiceNoteDto; ReportDTO also reuses it for its textNotes
    /// list.
    /// </summary>
    public class TextNoteDto
    {
        public string textNoteId { get; set; }
        public string textTitle { get; set; }
        public string textNote { get; set; }
        public string objectId { get; set; }
        public string objectType { get; set; }
        public long? createdDate { get; set; }
        public long? modifiedDate { get; set; }
        public string objectStatusId { get; set; }
        public string createdBy { get; set; }
        /// <summary>
        /// Separate from createdDate and also nullable.
        /// </summary>
        public long? entryDate { get; set; }
    }

    /// <summary>
    /// Every field except the string ones is nullable, so code must check HasValue before using
    /// testNum, ramp, timeLimit, testDuration or testEndReason.
    /// </summary>
    public class MeasurementTestDto
    {
        public string measTestId { get; set; }
        public string testDesc { get; set; }
        public int? testNum { get; set; }
        public bool? ramp { get; set; }
        public int? timeLimit { get; set; }
        public int? testDuration { get; set; }
        public short? testEndReason { get; set; }
        public long? createdDate { get; set; }
        public string objectStatusId { get; set; }
    }

    /// <summary>
    /// One captured value belonging to the header named by measHeaderId; measurementMagnitudeId
    /// names a magnitude by its id string.
    /// </summary>
    public class MeasurementDetailDto
    {
        public string measDetailId { get; set; }
        public string measHeaderId { get; set; }
        public string measurementMagnitudeId { get; set; }
        public long captureDate { get; set; }
        public string aggregationTypeId { get; set; }
        /// <summary>
        /// Value and display value are decimal?, while the min and max fields below are double?, so
        /// comparing or mixing them needs an explicit conversion.
        /// </summary>
        public decimal? measValue { get; set; }
        public decimal? measDisplayValue { get; set; }
        public string metaData { get; set; }
        public string measFile { get; set; }
        public string annotMeasFile { get; set; }
        public long? createdDate { get; set; }
        public long? modifiedDate { get; set; }
        public string objectStatusId { get; set; }
        /// <summary>
        /// The hash travels as a string; nothing here computes or checks it.
        /// </summary>
        public string md5Hash { get; set; }
        public double? maxMeasValue { get; set; }
        public double? maxMeasDisplayValue { get; set; }
        public double? minMeasValue { get; set; }
        public double? minMeasDisplayValue { get; set; }
    }
    /// <summary>
    /// Close to MeasurementDetailDto but with imageMd5 instead of md5Hash and no magnitude,
    /// annotated file or min/max fields, so the two types are not interchangeable.
    /// </summary>
    public class BleThermalMeasurementDetailDto
    {
        public string measDetailId { get; set; }
        public string measHeaderId { get; set; }
        public long captureDate { get; set; }
        public string aggregationTypeId { get; set; }
        public decimal? measValue { get; set; }
        public decimal? measDisplayValue { get; set; }
        public string metaData { get; set; }
        public string measFile { get; set; }
        public long? createdDate { get; set; }
        public long? modifiedDate { get; set; }
        public string objectStatusId { get; set; }
        public string imageMd5 { get; set; }
    }

    /// <summary>
    /// Report record using DateTime and a byte array for content, unlike the long timestamps of the
    /// other types in this file.
    /// </summary>
    public class NewReportDTO
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public DateTime LastModified { get; set; }
        public string LastModifierId { get; set; }
        public string LastModifiedBy { get; set; }
        public byte[] Content { get; set; }
        public int SyncStatus { get; set; }
        /// <summary>
        /// Both an ObjectStatus value and a string ObjectStatusId are held; nothing here keeps the
        /// two in step.
        /// </summary>
        public ObjectStatus ObjectStatus { get; set; }
        public string ObjectStatusId { get; set; }
        public string FilePath { get; set; }
        public ModelEntities.ReportGeneration.ReportType Type { get; set; }
        public string Details { get; set; }
    }

    /// <summary>
    /// Batch of details with an optional total held apart from payload, so totalDetails need not
    /// equal the number of entries sent.
    /// </summary>
    public class MeasurementDetailBatchDTO
    {
        public int? totalDetails { get; set; }
        public List<MeasurementDetailDto> payload { get; set; }
    }
}
