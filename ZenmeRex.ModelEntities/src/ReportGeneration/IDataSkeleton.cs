/*
 * Shared shape of stored report-generation items: read-only identity, title and last-modification
 * fields, with settable content bytes, an int sync status, object status and a default-template
 * flag.
 */
using System;

namespace ZenmeRex.ModelEntities.ReportGeneration
{
    //Implemented by Templates and Reports
    public interface IDataSkeleton
    {
        string Id { get; }

        string Title { get; }
        
        string SubTitle { get; }

        DateTime LastModified { get; }

        string LastModifierId { get; }
        
        string LastModifiedBy { get; }

        byte[] Content { get; set; }

        int SyncStatus { get; set; }

        ObjectStatus ObjectStatus { get; set; }

        string ObjectStatusId { get; set; }

        bool IsDefaultTemplate { get; set; }
    }
}
