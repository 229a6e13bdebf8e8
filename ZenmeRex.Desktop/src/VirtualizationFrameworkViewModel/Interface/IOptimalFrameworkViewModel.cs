/*
 * Declares a simpler paged source with an observable collection, a settable page size and one
 * RetrieveData that returns a Page from an id and a data selection.
 */
using System.Collections.ObjectModel;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface
{
    public interface IOptimalFrameworkViewModel<T1, T2> where T1 : class where T2 : class
    {
        ObservableCollection<T2> VirtualizationCollection { get; }

        int PageSize { get; set; }

        #region Public Methods

        Page RetrieveData(string id, DataSelection dataSelection);

        #endregion
    }
}
