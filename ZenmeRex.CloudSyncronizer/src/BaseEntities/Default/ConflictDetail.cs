namespace ZenmeRex.CloudSyncronizer.BaseEntities.Default
{
    /// <summary>
    /// One entity whose local and cloud copies were both changed.
    /// </summary>
    public class ConflictDetail
    {
        public string DetailId { get; set; }

        public ConflictedEnitityType EnitityType { get; set; }
    }
}
