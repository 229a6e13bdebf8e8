/*
 * Disposable holder whose property hands out the ISelectedDataFrameworkModel built for the entity
 * type T1.
 */
using ZenmeRex.ModelEntities.VirtualizationFramework;
using System;

namespace VirtualizationFramework.Interface
{
    public interface ISelectedDataFrameworkModelFactory<T1> : IDisposable where T1 : ISelectedDataFrameworkBaseModel
    {
        ISelectedDataFrameworkModel SelectedDataFrameworkModel { get; }
    }
}
