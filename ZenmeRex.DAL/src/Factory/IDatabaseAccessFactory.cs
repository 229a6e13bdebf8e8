using ZenmeRex.DAL.Data;

namespace ZenmeRex.DAL.Factory
{
    /// <summary>
    /// Interface for database access factory.
    /// </summary>
    public interface IDatabaseAccessFactory
    {
        /// <summary>
        /// Gets the data access layer.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <returns><typeparamref name="T" />.</returns>
        T GetDataAccessLayer<T>()
        where T : class;
    }
}
