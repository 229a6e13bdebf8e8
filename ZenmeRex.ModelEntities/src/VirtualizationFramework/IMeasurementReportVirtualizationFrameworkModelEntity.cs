/*
 * Defines a measurement report query that adds a read-only list of measurement type strings to the
 * base query fields.
 */
namespace ZenmeRex.ModelEntities.VirtualizationFramework
{
    using System.Collections.Generic;

    public interface IMeasurementReportVirtualizationFrameworkModelEntity : IBaseVirtualizationFrameworkModelEntity
    {
        List<string> MeasurementTypes { get; }
    }
}
