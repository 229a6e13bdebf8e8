// Stand-in for the DevExpress WPF ribbon (DevExpress not served): pages holding groups and groups
// holding bar items, each the logical parent of what it holds; no ribbon is drawn.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;

namespace DevExpress.Xpf.Ribbon
{
    public partial class RibbonPageGroup : FrameworkContentElement
    {
        public RibbonPageGroup()
        {
            Items.CollectionChanged += (sender, e) => RibbonPage.AdoptChildren(e, AddLogicalChild, RemoveLogicalChild);
        }

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
    }

    public partial class RibbonPage : FrameworkContentElement
    {
        public RibbonPage()
        {
            Groups.CollectionChanged += (sender, e) => AdoptChildren(e, AddLogicalChild, RemoveLogicalChild);
        }

        public ObservableCollection<RibbonPageGroup> Groups { get; } = new ObservableCollection<RibbonPageGroup>();

        public IList<RibbonPageGroup> ActualGroups => Groups;

        internal static void AdoptChildren(NotifyCollectionChangedEventArgs e, System.Action<object> add, System.Action<object> remove)
        {
            foreach (var item in e.OldItems ?? new object[0])
            {
                remove(item);
            }
            foreach (var item in e.NewItems ?? new object[0])
            {
                add(item);
            }
        }
    }
}
