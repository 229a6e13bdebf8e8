/*
 * Declares a paired open and close for a connection implementation.
 */
namespace ZenmeRex.CloudSyncronizer.BaseEntities
{
    public interface IConnection
    {
        void OpenConnection();

        void CloseConnection();
    }
}
