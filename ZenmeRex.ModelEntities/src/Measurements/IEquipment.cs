namespace ZenmeRex.ModelEntities.Measurements
{
    /// <summary>
    /// Read-only id and description for a device.
    /// </summary>
    public interface IEquipment
    {
        /// <summary>
        /// Gets or sets the EquipmentId
        /// </summary>
        string EquipmentId { get; }

        /// <summary>
        /// Gets or sets the Description
        /// </summary>
        string Description { get; }
    }
}
