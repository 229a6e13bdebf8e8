/*
 * Pairs a status id with a description held on the savable base class. The class has no
 * parameterless constructor, so both values must be supplied when an instance is created.
 */
using ZenmeRex.Base.Default;


namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class ObjectStatus:ZenmeRexSavableModelBase, IObjectStatus
    {
        public string ObjectStatusId { get; private set; }

        /// <summary>
        /// Id is set only through the constructor.
        /// </summary>
        public ObjectStatus(string objectStatusId, string description)
        {
            ObjectStatusId = objectStatusId;
            Description = description;
        }
    }
}
