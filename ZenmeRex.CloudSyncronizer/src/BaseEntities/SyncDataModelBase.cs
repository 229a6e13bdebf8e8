/*
 * Abstract base for sync data models, holding a test string and a generation timestamp.
 */
using System;

namespace ZenmeRex.CloudSyncronizer.BaseEntities
{
    public abstract class SyncDataModelBase
    {
        public string TestString { get; set; }
        public DateTime DataGeneratedDateTime { get; set; }
        protected SyncDataModelBase()
        {
        }
    }
}
