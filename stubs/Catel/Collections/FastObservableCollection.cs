// Stand-in for Catel's FastObservableCollection (not served by the registry): an observable
// collection; change events are raised as items change.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Catel.Collections
{
    public partial class FastObservableCollection<T> : ObservableCollection<T>
    {
        public FastObservableCollection()
        {
        }

        public FastObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }
    }
}
