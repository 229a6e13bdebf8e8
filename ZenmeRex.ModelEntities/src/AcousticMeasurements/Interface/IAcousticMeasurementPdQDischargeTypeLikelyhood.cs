/*
 * One nullable int per discharge type, so a type with no value stays null rather than zero; PdQId
 * links the record to its PdQ entry.
 */
namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementPdQDischargeTypeLikelyhood
    {
        string PdQDischargeTypeLikelyhoodId { get; set; }
        string PdQId { get; set; }
        int? DischargeTypeExternal { get; set; }
        int? DischargeTypeInternal { get; set; }
        int? DischargeTypeOther { get; set; }
        int? DischargeTypeTracking { get; set; }
        int? DischargeTypeCorona { get; set; }
        int? DischargeTypeFloating { get; set; }
        int? DischargeTypeSurface { get; set; }
    }
}
