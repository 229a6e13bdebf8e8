/*
 * Exposes read-only summary fields of one inspection round: id, name, status, asset or test point
 * count, and modification date and author.
 */
using System;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IInspectionRoundViewModel: IDisposable
    {
        string Id { get; }

        string InspectionName { get; }

        IRStatus InspectionStatus { get; }

        int NumberOfAssetsOrTestPoints { get; }
        
        DateTime ModifiedDate { get; }

        string ModifiedBy { get; }
    }
}
