/*
 * Attached behavior that makes a ListBox keep at most one selected item while still letting a
 * click on the selected item clear it. Setting the attached property to true switches the list to
 * Multiple mode and hooks SelectionChanged. The handler then drops every selected item except the
 * one just added. Setting it to false only unhooks the handler and leaves SelectionMode as
 * Multiple.
 */
using Catel.Windows;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Behaviors
{
    public static class ListBoxSelectionToggleBehavior
    {
        /// <summary>
        /// Registered under the name "ListBoxItemToggleSelection" with a default of false. The
        /// Get/Set accessors below match that name, so XAML attaches it as
        /// ListBoxSelectionToggleBehavior.ListBoxItemToggleSelection.
        /// </summary>
        public static readonly DependencyProperty ListBoxItemClickSelectionProperty =
            DependencyProperty.RegisterAttached("ListBoxItemToggleSelection",
            typeof(bool), typeof(ListBoxSelectionToggleBehavior), new UIPropertyMetadata(false, OnListBoxItemSelectionChanged));

        /// <summary>
        /// Gets the ListBoxItemToggleSelection.
        /// </summary>
        /// <param name="dpObj">UIElement.</param>
        /// <returns>bool.</returns>
        public static bool GetListBoxItemToggleSelection(DependencyObject dpObj)
        {
            return (bool)dpObj.GetValue(ListBoxItemClickSelectionProperty);
        }

        /// <summary>
        /// Sets the ListBoxItemToggleSelection.
        /// </summary>
        /// <param name="dbObj">UIElement.</param>
        /// <param name="value">bool.</param>
        public static void SetListBoxItemToggleSelection(DependencyObject dbObj, bool value)
        {
            dbObj.SetValue(ListBoxItemClickSelectionProperty, value);
        }

        /// <summary>
        /// Listboxes the item selection changed.
        /// </summary>
        /// <param name="dbObj">The dbObj.</param>
        /// <param name="e">The e.</param>
        private static void OnListBoxItemSelectionChanged(DependencyObject dbObj, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not a ListBox are ignored.
            if (dbObj is ListBox listbox)
            {
                if ((bool)e.NewValue == true)
                {
                    // In Multiple mode a click toggles an item, so clicking the selected item
                    // deselects it instead of keeping it.
                    listbox.SelectionMode = SelectionMode.Multiple;
                    listbox.SelectionChanged += OnSelectionChanged;
                }
                else
                {
                    listbox.SelectionChanged -= OnSelectionChanged;
                }
            }
        }

        /// <summary>
        /// Called when [selection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private static void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.AddedItems.Count > 0)
            {
                ListBox list = sender as ListBox;
                // Only the first added item is kept. Example: A is selected and B is clicked, so
                // AddedItems is [B] and the loop removes A. That removal raises SelectionChanged
                // again with no added items, and the guard above stops there.
                object addedItem = e.AddedItems[0];

                // Iterates over a copy because removing from SelectedItems while enumerating it
                // directly would break the enumeration.
                foreach (object item in new ArrayList(list.SelectedItems))
                {
                    if (item != addedItem)
                    {
                        list.SelectedItems.Remove(item);
                    }
                }
            }            
        }
    }
}
