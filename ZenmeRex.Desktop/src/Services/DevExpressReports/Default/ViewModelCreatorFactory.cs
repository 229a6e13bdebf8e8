/*
 * IServiceProvider that returns the one DevExpressReportsViewModelCreator built in its constructor
 * when IDevExpressReportsViewModelCreator is requested, and null for any other type.
 */
using ZenmeRex.Desktop.Services.DevExpressReports.Interface;
using System;

namespace ZenmeRex.Desktop.Services.DevExpressReports.Default
{
    public sealed class ViewModelCreatorFactory : IViewModelCreatorFactory, IServiceProvider
    {
        #region Private Fields

        private readonly IDevExpressReportsViewModelCreator _devExpressViewModelCreator;

        #endregion

        #region Constructor

        public ViewModelCreatorFactory()
        {
            // Created once, so every GetService caller shares the same creator.
            _devExpressViewModelCreator = new DevExpressReportsViewModelCreator();
        }

        #endregion

        #region IServiceProvider Implementation

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IDevExpressReportsViewModelCreator))
            {
                return _devExpressViewModelCreator;
            }
            return null;
        }

        #endregion
    }
}
