/*
 * Summary of an inspection round: id, name, client, site, status, who created and modified it and
 * when, status id, local data status and a total count.
 */
using System;

namespace ZenmeRex.ModelEntities.InspectionRounds
{
    public interface IIRDetails
    {
        string Id { get; set; }

        string Name { get; set; }

        string ClientName { get; set; }

        string SiteName { get; set; }

        string Status { get; set; }

        string ModifiedBy { get; set; }

        DateTime ModifiedOn { get; set; }

        string CreatedBy { get; set; }

        DateTime CreatedOn { get; set; }

        string ObjectStatusId { get; set; }

        LocalDataStatus DataStatus { get; set; }

        int TotalNumberOfAssetsOrTestPoints { get; set; }
    }
}
