/*
 * Report records as plain data: a ReportDTO carries cover, header, footer and company settings
 * plus lists of text notes, components and linked measurement groups. Children point back to their
 * report through reportId strings, and each linked group is named by measGroupId. Nothing here
 * validates or orders these lists.
 */
using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Links a report to a measurement group; sortOrder is nullable, so sorting must decide where
    /// entries without one go.
    /// </summary>
    public class ReportMeasurementDTO
    {
		public string reportMeasId { get; set; }
		public string reportId { get; set; }
		public string measGroupId { get; set; }
		public string objectStatusId { get; set; }
		public int? sortOrder { get; set; }
		public long? createdDate { get; set; }
		public long? modifiedDate { get; set; }		
    }

    /// <summary>
    /// reportCompSettings is a plain string; this type does not parse it.
    /// </summary>
    public class ReportComponentDTO
    {
        public string reportComponentId { get; set; }
        public string reportId { get; set; }
        public string reportCompTypeId { get; set; }
        public string objectStatusId { get; set; }
        public bool enableReportComp { get; set; }
        public string reportCompSettings { get; set; }
        public long? createdDate { get; set; }
        public long? modifiedDate { get; set; }
    }

    public class ReportDTO
    {
        public string reportId { get; set; }
        public string reportTypeId { get; set; }
        public string organizationId { get; set; }
        public string objectStatusId { get; set; }
        public string adminDesc { get; set; }
        /// <summary>
        /// The show flags are non-nullable bools and read as false when absent, while pageSizeNum
        /// is nullable.
        /// </summary>
        public bool showCover { get; set; }
        public string coverTitle { get; set; }
        public string coverSubtitle { get; set; }
        public string coverFooterTypeId { get; set; }
        public string coverFooterCustom { get; set; }
        public bool showTOC { get; set; }
        public bool showSummary { get; set; }
        public bool showComments { get; set; }
        public string leftFootTypeId { get; set; }
        public string leftFootCustom { get; set; }
        public string rightFootTypeId { get; set; }
        public string rightFootCustom { get; set; }
        public string headerTypeId { get; set; }
        public string headerCustom { get; set; }
        public string companyName { get; set; }
        public string companyInfo { get; set; }
        public string companyLogoFile { get; set; }
        public string addlInfo { get; set; }
        public int? pageSizeNum { get; set; }
        public string pdfDataFile { get; set; }
        /// <summary>
        /// Child lists may be null and are not filled by this type.
        /// </summary>
        public List<TextNoteDto> textNotes { get; set; }
        public List<ReportComponentDTO> reportComponents { get; set; }
        public List<ReportMeasurementDTO> reportMeasurements { get; set; }
        public string createdBy { get; set; }
        public long? createdDate { get; set; }
        public long? modifiedDate { get; set; }
    }    
}
