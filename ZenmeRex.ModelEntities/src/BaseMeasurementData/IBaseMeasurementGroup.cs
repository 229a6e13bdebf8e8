namespace ZenmeRex.ModelEntities.BaseMeasurementData
{
    /// <summary>
    /// A group of measurement headers from one piece of equipment within one organization.
    /// </summary>
    public interface IBaseMeasurementGroup : IZenmeRexBaseData
    {
        string MeasurementGroupId { get; set; }
        string EquipmentId { get; set; }
        string OrganizationId { get; set; }
        /// <summary>
        /// Cloud sync flag kept apart from the DataStatus inherited from IZenmeRexBaseData. The two
        /// can disagree.
        /// </summary>
        bool IsSyncronizedWithCloud { get; set; }
    }
}
