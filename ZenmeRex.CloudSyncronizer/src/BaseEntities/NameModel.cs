/*
 * Concrete sync data model that adds nothing to the shared base members.
 */
namespace ZenmeRex.CloudSyncronizer.BaseEntities
{
    public class NameModel :SyncDataModelBase
    {
        public NameModel()
        {
        }
    }
}
