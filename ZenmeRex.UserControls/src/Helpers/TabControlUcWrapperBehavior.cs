/*
 * Behavior for a TabControl that, whenever items are added, wraps the content of each new tab in a
 * plain UserControl unless that content already is a UserControl; other collection actions are
 * ignored.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ZenmeRex.UserControls.Helpers
{
    public class TabControlUcWrapperBehavior : Behavior<UIElement>
    {
        private TabControl AssociatedTabControl
        {
            // Attaching to a UIElement that is not a TabControl makes this cast throw.
            get { return (TabControl)AssociatedObject; }
        }

        protected override void OnAttached()
        {
            ((INotifyCollectionChanged)AssociatedTabControl.Items).CollectionChanged += TabControlUcWrapperBehavior_CollectionChanged;
            base.OnAttached();
        }
        
        protected override void OnDetaching()
        {
            ((INotifyCollectionChanged)AssociatedTabControl.Items).CollectionChanged -= TabControlUcWrapperBehavior_CollectionChanged;
            base.OnDetaching();
        }

        void TabControlUcWrapperBehavior_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Add) { return; }

            foreach(var newItem in e.NewItems)
            {
                // ContainerFromItem returns null for an item whose container is not generated yet,
                // and such items are skipped.
                var tabItem = AssociatedTabControl.ItemContainerGenerator.ContainerFromItem(newItem) as TabItem;
                if (tabItem != null && !(tabItem.Content is UserControl))
                {
                    tabItem.Content = new UserControl { Content = tabItem.Content };
                }
            }
        }
    }
}
