// Stand-in for Catel's MVVM layer (not served by the registry): view models and commands that
// raise change events and run their actions for real, with no WPF types.
using System;
using System.Threading.Tasks;
using Catel.Data;

namespace Catel.MVVM
{
    public abstract partial class ViewModelBase : ModelBase
    {
        public virtual string Title { get; set; }
    }
}
