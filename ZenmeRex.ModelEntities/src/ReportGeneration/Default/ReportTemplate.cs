/*
 * Describes a stored report template: its type, raw content bytes, titles, modification and sync
 * data, and status. ToString joins the main fields into one line, and GetDuplicate builds a copy
 * under a new id with new content.
 */
using System;

namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    public class ReportTemplate : ITemplate, IDataSkeleton
    {
        #region Properties
        public TemplateType Type { get; set; }
        public byte[] Content { get; set; }
        public string Id { get; set; }
        public DateTime LastModified { get; set; }
        public string LastModifiedBy { get; set; }
        public string LastModifierId { get; set; }
        public ObjectStatus ObjectStatus { get; set; }
        public string ObjectStatusId { get; set; }
        public string SubTitle { get; set; }
        public int SyncStatus { get; set; }
        public string Title { get; set; }
        public bool IsDevExpressTemplate { get; set; }
        public bool IsDefaultTemplate { get; set; }
        #endregion Properties

        #region Methods
        public override string ToString()
        {
            // A null title or modifier adds nothing, which leaves a double space between the
            // separators. The date text follows the current culture.
            return this.Title + " " + this.SubTitle + " " + this.Type.ToString() + " " + this.LastModified.ToString() + " " + this.LastModifiedBy;
        }

        public ReportTemplate GetDuplicate(string id, byte[] content)
        {
            // The copy gets the current local time, type ADVANCED_THERMAL whatever the source
            // type, and SyncStatus 0. IsDevExpressTemplate is not carried over, so it stays false,
            // and the content array is stored as passed rather than cloned.
            return new ReportTemplate()
            {
                Id = id,
                Title = this.Title,
                SubTitle = this.SubTitle,
                LastModified = DateTime.Now,
                Type = TemplateType.ADVANCED_THERMAL,
                Content = content,
                LastModifiedBy = this.LastModifiedBy,
                LastModifierId = this.LastModifierId,
                SyncStatus = 0,
                ObjectStatus = this.ObjectStatus,
                ObjectStatusId = this.ObjectStatusId,
                IsDefaultTemplate = this.IsDefaultTemplate
            };
        }
        #endregion Methods
    }
}
