using System;

namespace ZenmeRex.Utils
{
    /// <summary>
    /// List of tables
    /// </summary>
    public class Tables
    {
        /// <summary>
        /// Includes all tables added at app level
        /// </summary>
        public Tables()
        {
            
        }

        /// <summary>
        /// Sync data conflicts
        /// </summary>
        public static class SyncDataConflicts
        {
            /// <summary>
            /// ID
            /// </summary>
            public const string ID = "ID";

            /// <summary>
            /// EntityID
            /// </summary>
            public const string EntityID = "EntityID";

            /// <summary>
            /// EntityType
            /// </summary>
            public const string EntityType = "EntityType";

            /// <summary>
            /// LocalUpdateTime
            /// </summary>
            public const string LocalUpdateTime = "LocalUpdateTime";

            /// <summary>
            /// CloudUpdateTime
            /// </summary>
            public const string CloudUpdateTime = "CloudUpdateTime";

            /// <summary>
            /// FileName
            /// </summary>
            public const string FileName = "FileName";

            /// <summary>
            /// ResolvedTime
            /// </summary>
            public const string ResolvedTime = "ResolvedTime";

            /// <summary>
            /// ResolvedUserID
            /// </summary>
            public const string ResolvedUserID = "ResolvedUserID";

            /// <summary>
            /// CreatedUserID
            /// </summary>
            public const string CreatedUserID = "CreatedUserID";

            /// <summary>
            /// CreatedTime
            /// </summary>
            public const string CreatedTime = "CreatedTime";

            /// <summary>
            /// Resolve Message
            /// </summary>
            public const string ResolveMessage = "ResolveMessage";

            /// <summary>
            /// Resolve Status
            /// </summary>
            public const string ResolveStatus = "ResolveStatus";

            /// <summary>
            /// Table name
            /// </summary>
            public static string TableName
            {
                // Exposed as a property rather than a const, so it cannot be used where C#
                // requires a constant, such as attribute arguments or switch case labels.
                get
                {
                    // This is the only nested table class here that carries its own table name;
                    // the others hold column names only.
                    return "SyncDataConflicts";
                }
            }
        }

        /// <summary>
        /// Acoustic report unit system
        /// </summary>
        public static class AcousticReportUnitSystem
        {
            /// <summary>
            /// ID
            /// </summary>
            public const string ID = "Id";

            /// <summary>
            /// ReportId foreign key
            /// </summary>
            public const string REPORT__ID = "ReportId";

            /// <summary>
            /// Content
            /// </summary>
            public const string CONTENT = "Content";
        }

        /// <summary>
        /// Column names for the insulation report cover page. REPORT_ID has the same text,
        /// "ReportId", as AcousticReportUnitSystem.REPORT__ID, so both tables link to a report
        /// through a column of the same name.
        /// </summary>
        public static class InsulationReportCoverPage
        {
            /// <summary>
            /// ID
            /// </summary>
            public const string ID = "Id";

            /// <summary>
            /// ReportId foreign key
            /// </summary>
            public const string REPORT_ID = "ReportId";

            /// <summary>
            /// CoverPage
            /// </summary>
            public const string COVERPAGE = "CoverPage";
        }  

        /// <summary>
        /// Reports
        /// </summary>
        public static class DevExpressReports
        {
            /// <summary>
            /// ID
            /// </summary>
            public const string ID = "Id";

            /// <summary>
            /// NAME
            /// </summary>
            public const string NAME = "Name";

            /// <summary>
            /// ReportType
            /// </summary>
            public const string REPORT_TYPE = "ReportType";

            /// <summary>
            /// CreationTime
            /// </summary>
            public const string CREATION_TIME = "CreationTime";           

            /// <summary>
            /// CreatedBy
            /// </summary>
            public const string CREATED_BY = "CreatedBy";

            /// <summary>
            /// LastModifiedTime
            /// </summary>
            public const string LAST_MODIFIED_TIME = "LastModifiedTime";

            /// <summary>
            /// LastModifiedBy
            /// </summary>
            public const string LAST_MODIFIED_BY = "LastModifiedBy";

            /// <summary>
            /// IsSystemDefault
            /// </summary>
            public const string IS_SYSTEM_DEFAULT = "IsSystemDefault";

            /// <summary>
            /// ObjectStatusId
            /// </summary>
            public const string OBJECT_STATUS_ID = "ObjectStatusId";

            /// <summary>
            /// TemplateContent
            /// </summary>
            public const string TEMPLATE_CONTENT = "TemplateContent";

            /// <summary>
            /// MeasurementData
            /// </summary>
            public const string MEASUREMENT_DATA = "MeasurementData";

            /// <summary>
            /// MetaData
            /// </summary>
            public const string METADATA = "MetaData";

            /// <summary>
            /// ReportContent
            /// </summary>
            public const string REPORT_CONTENT = "ReportContent";

            /// <summary>
            /// Temperature unit
            /// </summary>
            public const string REPORT_TEMPUNIT = "TempUnit";

            /// <summary>
            /// Len Units
            /// </summary>
            public const string REPORT_LENGTHUNIT = "LengthUnit";

        }

        /// <summary>
        /// Report templates
        /// </summary>
        public static class DevExpressTemplates
        {
            /// <summary>
            /// ID
            /// </summary>
            public const string ID = "Id";

            /// <summary>
            /// NAME
            /// </summary>
            public const string NAME = "Name";

            /// <summary>
            /// ReportType
            /// </summary>
            public const string REPORT_TYPE = "ReportType";

            /// <summary>
            /// CreationTime
            /// </summary>
            public const string CREATION_TIME = "CreationTime";

            /// <summary>
            /// CreatedBy
            /// </summary>
            public const string CREATED_BY = "CreatedBy";

            /// <summary>
            /// LastModifiedTime
            /// </summary>
            public const string LAST_MODIFIED_TIME = "LastModifiedTime";

            /// <summary>
            /// LastModifiedBy
            /// </summary>
            public const string LAST_MODIFIED_BY = "LastModifiedBy";

            /// <summary>
            /// IsSystemDefault
            /// </summary>
            public const string IS_SYSTEM_DEFAULT = "IsSystemDefault";

            /// <summary>
            /// ObjectStatusId
            /// </summary>
            public const string OBJECT_STATUS_ID = "ObjectStatusId";

            /// <summary>
            /// TemplateContent
            /// </summary>
            public const string TEMPLATE_CONTENT = "TemplateContent";

            /// <summary>
            /// Version
            /// </summary>
            public const string VERSION = "Version";

            /// <summary>
            /// MetaData
            /// </summary>
            public const string METADATA = "MetaData";
        }

        /// <summary>
        /// Reports
        /// </summary>
        public static class Reports
        {
            /// <summary>
            /// ID
            /// </summary>
            public const string ID = "Id";

            /// <summary>
            /// TITLE
            /// </summary>
            public const string TITLE = "Title";

            /// <summary>
            /// SubTITLE
            /// </summary>
            public const string SUBTITLE = "SubTitle";

            /// <summary>
            /// TYPE
            /// </summary>
            public const string TYPE = "Type";

            /// <summary>
            /// CREATIONTIME
            /// </summary>
            public const string CREATION_TIME = "CreationTime";

            /// <summary>
            /// Created by
            /// </summary>
            public const string CREATED_BY = "CreatedBy";

            /// <summary>
            /// LastModifiedTime
            /// </summary>
            public const string LAST_MODIFIED_TIME = "LastModifiedTime";

            /// <summary>
            /// Modified By
            /// </summary>
            public const string LAST_MODIFIED_BY = "LastModifiedBy";

            /// <summary>
            /// SYNCSTATUS
            /// </summary>
            public const string SYNC_STATUS = "SyncStatus";

            /// <summary>
            /// File path
            /// </summary>
            public const string FILE_PATH = "FilePath";

            /// <summary>
            /// Report Content
            /// </summary>
            public const string FILE_CONTENT = "FileContent";

            /// <summary>
            /// Details
            /// </summary>
            public const string DETAILS = "Details";

            /// <summary>
            /// ObjectStatusId
            /// </summary>
            public const string ObjectStatusId = "ObjectStatusId";

            /// <summary>
            /// TemplateId
            /// </summary>
            public const string TemplateId = "TemplateId";

            /// <summary>
            /// MeasurementDetailIds
            /// </summary>
            public const string MeasurementDetailIds = "MeasurementDetailIds";

            /// <summary>
            /// DocxFilePath
            /// </summary>
            public const string DocxFilePath = "DocxFilePath";

            /// <summary>
            /// DocxContent
            /// </summary>
            public const string DocxContent = "DocxContent";
        }

        /// <summary>
        /// Templates
        /// </summary>
        public static class Templates
        {
            /// <summary>
            /// ID
            /// </summary>
            public const string ID = "Id";

            /// <summary>
            /// TITLE
            /// </summary>
            public const string TITLE = "Title";

            /// <summary>
            /// SubTITLE
            /// </summary>
            public const string SUBTITLE = "SubTitle";

            /// <summary>
            /// TYPE
            /// </summary>
            public const string TYPE = "Type";

            /// <summary>
            /// CREATIONTIME
            /// </summary>
            public const string CREATION_TIME = "CreationTime";

            /// <summary>
            /// Created by
            /// </summary>
            public const string CREATED_BY = "CreatedBy";

            /// <summary>
            /// LastModifiedTime
            /// </summary>
            public const string LAST_MODIFIED_TIME = "LastModifiedTime";

            /// <summary>
            /// Modified By
            /// </summary>
            public const string LAST_MODIFIED_BY = "LastModifiedBy";

            /// <summary>
            /// SYNCSTATUS
            /// </summary>
            public const string SYNC_STATUS = "SyncStatus";

            /// <summary>
            /// Template Content
            /// </summary>
            public const string FILE_CONTENT = "FileContent";

            /// <summary>
            /// ObjectStatusId
            /// </summary>
            public const string ObjectStatusId = "ObjectStatusId";

            /// <summary>
            /// IsDefaultTemplate
            /// </summary>
            public const string IsDefaultTemplate = "IsDefaultTemplate";
        }


        /// <summary>
        /// Offline logging table
        /// </summary>
        public static class OfflineLogs
        {
            /// <summary>
            /// ID
            /// </summary>
            public const string ID = "LogId";

            /// <summary>
            /// Log Data
            /// </summary>
            public const string LOGDATA = "LogData";

            /// <summary>
            /// Log Date
            /// </summary>
            public const string LOGDATE = "LogDate";
        }

        /// <summary>
        /// Insulation Measurement Details Table
        /// </summary>
        public static class InsulationMeasurementDetail
        {
            /// <summary>
            /// Reading Tag
            /// </summary>
            public const string READ_TAG = "ReadingTag";

            /// <summary>
            /// Test Duration
            /// </summary>
            public const string TEST_DURATION = "TestDuration";

            /// <summary>
            /// Id
            /// </summary>
            public const string ID = "Id";

            /// <summary>
            /// Ramp On
            /// </summary>
            public const string RAMP_ON = "RampOn";

            /// <summary>
            /// Test Voltage
            /// </summary>
            public const string TEST_VOLTAGE = "TestVoltage";

            /// <summary>
            /// Time Limit
            /// </summary>
            public const string TIME_LIMIT = "TimeLimit";

            /// <summary>
            /// Reason For Test End
            /// </summary>
            public const string REASON_FOR_TEST_END = "ReasonForTestEnd";

            /// <summary>
            /// Comments
            /// </summary>
            public const string COMMENTS = "Comments";

            /// <summary>
            /// Name of the equipment
            /// </summary>
            public const string MODEL_NAME = "ModelName";

            /// <summary>
            /// Temperature Compensation
            /// </summary>
            public const string TemperatureCompensation = "TemperatureCompensation";

            /// <summary>
            /// Humidity
            /// </summary>
            public const string Humidity = "Humidity";

            /// <summary>
            /// Primary Value
            /// </summary>
            public const string PRIMARY_VALUE = "PrimaryValue";

            /// <summary>
            /// Primary Magnitude
            /// </summary>
            public const string PRIMARY_MAGNITUDE = "PrimaryMagnitude";

            /// <summary>
            /// Secondary Value
            /// </summary>
            public const string SECONDARY_VALUE = "SecondaryValue";

            /// <summary>
            /// Secondary Magnitude
            /// </summary>
            public const string SECONDARY_MAGNITUDE = "SecondaryMagnitude";

            /// <summary>
            /// Tertiary Value
            /// </summary>
            public const string TERTIARY_VALUE = "TertiaryValue";

            /// <summary>
            /// Tertiary Magnitude
            /// </summary>
            public const string TERTIARY_MAGNITUDE = "TertiaryMagnitude";

            /// <summary>
            /// Measured Capacitance
            /// </summary>
            public const string MEASURED_CAPACITANCE = "MeasuredCapacitance";

            /// <summary>
            /// Capacitance Unit
            /// </summary>
            public const string CAPACITANCE_UNIT = "CapacitanceUnit";

            /// <summary>
            /// Capacitance Magnitude
            /// </summary>
            public const string CAPACITANCE_MAGNITUDE = "CapacitanceMagnitude";

            /// <summary>
            /// PI
            /// Polarization Index
            /// </summary>
            public const string PI = "MeasuredPI";

            /// <summary>
            /// DAR
            /// Dielectric Absorption Ratio
            /// </summary>
            public const string DAR = "MeasuredDAR";

            /// <summary>
            /// Voltage Unit
            /// </summary>
            public const string VOLTAGE_UNIT = "VoltageUnit";

            /// <summary>
            /// Current Unit
            /// </summary>
            public const string CURRENT_UNIT = "CurrentUnit";

            /// <summary>
            /// Resistance Unit
            /// </summary>
            public const string RESISTANCE_UNIT = "ResistanceUnit";
        }

        /// <summary>
        /// Stores Measurement Detail Data From Equipments
        /// </summary>
        public static class CnxLiveDataMeasurementDetail
        {
            /// <summary>
            /// PK
            /// </summary>
            public const string MEASUREMENT_DETAIL_ID = "MeasurementDetailId";
            /// <summary>
            /// Measured Magnitude
            /// </summary>
            public const string MAGNITUDE = "Magnitude";
            /// <summary>
            /// Measured Value
            /// </summary>
            public const string VALUE = "Value";
            /// <summary>
            /// Live data measurement detail id
            /// </summary>
            public const string CNX_MEASUREMENT_DETAIL_ID = "CnxMeasurementDetailId";
            /// <summary>
            /// Measured Unit
            /// </summary>
            public const string UNIT = "Unit";
            /// <summary>
            /// State
            /// </summary>
            public const string STATE = "State";
            /// <summary>
            /// Capture Time
            /// </summary>
            public const string CAPTURE_DATE = "CaptureDate";
        }

        /// <summary>
        /// Users
        /// </summary>
        public static class Users
        {
            /// <summary>
            /// UserId
            /// </summary>
            public const string ID = "UserAccountId";

            /// <summary>
            /// UserName
            /// </summary>
            public const string NAME = "Username";

            /// <summary>
            /// IsAuthorized
            /// </summary>
            public const string IsAuthorized = "IsAuthorized";
        }
    }
}
