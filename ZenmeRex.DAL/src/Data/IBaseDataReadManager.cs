namespace ZenmeRex.DAL.Data
{
    /// <summary>
    /// Base of the read managers; each one opens its own connection on the local database.
    /// </summary>
    public interface IBaseDataReadManager
    {
    }
}
