/*
 * Four ways to fetch a T: plain, by registration id, or with parameter or resolver overrides.
 */
using Unity.Resolution;

namespace BriviFen.Base
{
    public interface IServiceLocator
    {
        T Get<T>() where T : IBaseLocator;
        T Get<T>(ParameterOverride parameterOverride);
        T Get<T>(ResolverOverride[] resolverOverride);
        T Get<T>(string id, ParameterOverride parameterOverride);
    }

}
