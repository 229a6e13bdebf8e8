/*
 * String constants naming tables and columns, one static class per table: TableName, where a class
 * has one, is the table, and the other constants are its columns. Because they are const, each
 * value is copied into the code that uses it at build time, so a changed value reaches callers
 * only once they are rebuilt. The row readers in DataReadManager name columns such as CreatedDate
 * and OriginalName with literal strings, so changing a value here does not change what they read.
 */
namespace ZenmeRex.DAL.Data.Default
{
    /// <summary>
    /// Table and column names of the local database (see Schema.sql), for the queries that build
    /// their SQL from these names.
    /// </summary>
    public static class UserFolderAttributes
    {
        public const string TableName = "UserFolder";
        public const string UserAccountId = "UserAccountId";
        public const string MailIdFolder = "MailIdFolder";
        public const string ParentFolder = "ParentFolder";
        public const string CloudFolder = "CloudFolder";
    }

    public static class NonThermalImageDownloadDetailsAttributes
    {
        public const string TableName = "NonThermalImageDownloadDetails";
        public const string ImagePath = "ImagePath";
    }

    public static class ReportTableAttributes
    {
        public const string TableName = "Report";
        public const string ReportId = "ReportId";
        public const string DataStatusId = "DataStatusId";
        public const string ObjectStatusId = "ObjectStatusId";
    }

    public static class ReportSyncStatusInformationTableAttributes
    {
        public const string TableName = "ReportSyncStatusInformation";
        public const string ID = "ID";
        public const string OrganizationId = "OrganizationId";
        public const string TaskType = "TaskType";
        public const string DataStatusType = "DataStatusType";
        public const string CreatedTime = "CreatedTime";
        public const string ModifiedTime = "ModifiedTime";
        public const string TotalDataCount = "TotalDataCount";
        public const string DownloadedDataCount = "DownloadedDataCount";
    }

    /// <summary>
    /// This class and the two below hold only column names and have no TableName; CreatedDate has
    /// the same value here as in MeasurementDetailsAttributes.
    /// </summary>
    public static class AcousticMeasurementGroupAttributes
    {
        public const string CreatedDate = "CreatedDate";
        public const string MeasurementName = "MeasurementName";
    }

    public static class AcousticMeasurementDetailAttributes
    {
        public const string LocalFilePath = "LocalFilePath";
    }

    public static class MeasurementDetailsAttributes
    {
        public const string CreatedDate = "CreatedDate";
        public const string MeasurementFilePath = "MeasurementFilePath";
        public const string OriginalName = "OriginalName";
    }
}
