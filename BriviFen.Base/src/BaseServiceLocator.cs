/*
 * Resolves services from a single Unity container owned by each locator instance. Every Get
 * overload hands the requested type and any overrides to the container's Resolve and casts the
 * result to T.
 */
using Unity;
using Unity.Resolution;

namespace BriviFen.Base
{
    public abstract class BaseServiceLocator : IServiceLocator
    {

        protected readonly UnityContainer _container = new UnityContainer();


        public virtual T Get<T>() where T : IBaseLocator
        {
            return (T)_container.Resolve(typeof(T));
        }

        public T Get<T>(string id, ParameterOverride parameterOverride)
        {
            // The cast reaches the interface overload that takes a registration name, so id
            // selects a named registration.
            return (T)((IUnityContainer)_container).Resolve(typeof(T), id, parameterOverride);
        }

        public T Get<T>(ResolverOverride[] resolverOverride)
        {
            return (T)_container.Resolve(typeof(T), resolverOverride);
        }

        public virtual T Get<T>(ParameterOverride parameterOverride)
        {
            return (T)_container.Resolve(typeof(T), parameterOverride);
        }

    }
}
