/*
 * Contract for deleting measurements: the selected ones, one by id and category, or a given list
 * of files. Deletion can prompt and takes a message, and an event reports a list of strings
 * afterwards.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.Measurements;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZenmeRex.Desktop.Services
{
    public interface IMeasurementDeletionService
    {
        Task<bool> DeleteSelectedMeasurements(bool needPromt, string message);

        Task<bool> DeleteMeasurements(bool needPromt, string id, string message, MeasurementCategory category);

        Task DeleteSelectedMeasurements(string message, IList<string> filesToDeleteList);

        event EventHandler<IEnumerable<string>> OnMeasurementsDeleted;
    }
}
