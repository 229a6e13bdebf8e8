/*
 * Exposes a read-only inspection id, plus a settable name, client name and site name for saving.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface ISaveInspectionViewModel: IDisposable
    {
        string InspectionId { get; }

        string Name { get; set; }

        string ClientName { get; set; }

        string SiteName { get; set; }

    }
}
