/*
 * Pairs an equipment identifier with a description; the constructor stores both without checks,
 * and Description is inherited rather than declared here.
 */
using ZenmeRex.Base.Default;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class Equipment : ZenmeRexSavableModelBase, IEquipment
    {
        public string EquipmentId { get; set; }

        public Equipment(string equipmentId, string description)
        {
            this.EquipmentId = equipmentId;
            Description = description;
        }
    }
}
