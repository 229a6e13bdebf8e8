/*
 * Declares a paged data source over two reference types and exposes an observable collection of
 * the second type. Both RetrieveData overloads return a Page from a user account, a data
 * selection, a sort type and search text. One overload also filters by measurement type strings;
 * the other takes asset filter properties, a search-by type and an organization id. Selected item
 * strings and the page size are settable.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface
{
    public interface IFrameworkViewModel<T1, T2> where T1 : class where T2 : class
    {
        ObservableCollection<T2> VirtualizationCollection { get; }

        Page RetrieveData(string userAccountId, DataSelection dataSelection, SortType sortType,
            string searchText, List<string> measTypes);

        Page RetrieveData(string userAccountId, DataSelection dataSelection,
            SortType sortType, string searchText, List<FrameworkVmAssetFilterProperties> filterProperties,
            SearchByType searchByType, string organizationId);

        IList<string> SelectedItems { get; set; }

        int PageSize { get; set; }
    }
}
