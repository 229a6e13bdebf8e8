/*
 * Disposable factory that returns a service instance by its reference type.
 */
using System;

namespace ZenmeRex.Services.Factory.Interface
{
    public interface IFcServicesFactory : IDisposable

    {
        T GetFcService<T>() where T : class;
    }
}
