using System;

namespace ZenmeRex.CloudSyncronizer.BaseEntities
{
    /// <summary>
    /// Common base for the sync data models shown here.
    /// </summary>
    public abstract class SelnoLin
    {
        public string TestString { get; set; }
        public DateTime DataGeneratedDateTime { get; set; }
        protected SelnoLin()
        {
        }
    }
}
