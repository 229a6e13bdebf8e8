/*
 * A summary record of an inspection round: round, client and site names, status, who created and
 * modified it and when, object and local data status, and a count of assets or test points.
 */
using System;

namespace ZenmeRex.ModelEntities.InspectionRounds.Default
{
    public class IRDetails : IIRDetails
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ClientName { get; set; }
        public string SiteName { get; set; }
        public string Status { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ObjectStatusId { get; set; }
        public LocalDataStatus DataStatus { get; set; }
        public int TotalNumberOfAssetsOrTestPoints { get; set; }
    }
}
