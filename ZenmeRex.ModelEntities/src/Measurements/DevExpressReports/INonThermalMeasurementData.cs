/*
 * Adds a get-only list of text notes to the basic measurement data contract.
 */
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public interface INonThermalMeasurementData : IBasicMeasurementData
    {

        IList<ITextNoteData> TextNotes { get; }
    }
}
