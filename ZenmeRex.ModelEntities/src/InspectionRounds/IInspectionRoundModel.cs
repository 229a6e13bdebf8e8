/*
 * A listing row for an inspection round: id, name, status text, count of assets or test points,
 * and last modification.
 */
using System;

namespace ZenmeRex.ModelEntities.InspectionRounds
{
    public interface IInspectionRoundModel
    {
        string Id { get; set; }

        string InspectionName { get; set; }

        string InspectionStatus { get; set; }

        int NumberOfAssetsOrTestPoints { get; set; }

        DateTime ModifiedDate { get; set; }

        string ModifiedBy { get; set; }
    }
}
