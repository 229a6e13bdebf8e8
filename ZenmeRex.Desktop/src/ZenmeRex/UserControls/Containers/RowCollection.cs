/*
 * Wraps a sequence of items in selectable rows and turns each row's IsSelected changes into
 * collection-level notifications for AnySelected and AllSelected, plus a separate
 * OnSelectionCountChanged event. A row's handler is attached when the row enters the collection,
 * either in the constructor or in OnCollectionChanged, and detached there when the row leaves
 * through an event that lists old items. Setting AllSelected updates every row under a suspension
 * flag, so the two summary properties are announced once at the end.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace ZenmeRex.UserControls.Containers
{
    /// <summary>
    /// Represents a collection of RowViewModel's.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RowCollection<T> : ObservableCollection<RowViewModel<T>>
    {

        /// <summary>
        /// True only while the AllSelected setter is looping over the rows.
        /// </summary>
        private bool _isSuspended;

        public event EventHandler OnSelectionCountChanged;

        /// <summary>
        /// Initializes a new instance of the RowCollection class.
        /// </summary>
        /// <param name="items">The item collection.</param>
        public RowCollection(IEnumerable<T> items)
        {
            // Rows are added to the inner Items list, which raises no CollectionChanged, so the
            // handler is attached here by hand.
            foreach (var item in items)
            {
                RowViewModel<T> viewModelProject = new RowViewModel<T>(item);
                viewModelProject.PropertyChanged += RowViewModel_PropertyChanged;
                this.Items.Add(viewModelProject);
            }
        }

        /// <summary>
        /// Checks if any item is selected.
        /// </summary>
        public bool AnySelected
        {
            // With no rows, AnySelected is false while AllSelected is true.
            get { return this.Items.Any(x => x.IsSelected); }
        }

        /// <summary>
        /// Checks if all items are selected.
        /// </summary>
        public bool AllSelected
        {
            get { return this.Items.All(x => x.IsSelected); }
            set
            {
                // Suppresses per-row summary notifications: for 100 rows the setter raises 2 of
                // them instead of 200.
                _isSuspended = true;

                foreach (var viewmodel in this.Items)
                {
                    viewmodel.IsSelected = value;
                }

                _isSuspended = false;

                OnPropertyChanged(new PropertyChangedEventArgs("AnySelected"));
                OnPropertyChanged(new PropertyChangedEventArgs("AllSelected"));
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            if (e.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    RowViewModel<T> viewModelItem = item as RowViewModel<T>;

                    if (viewModelItem != null)
                    {
                        viewModelItem.PropertyChanged -= RowViewModel_PropertyChanged;
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    RowViewModel<T> viewModelItem = item as RowViewModel<T>;

                    if (viewModelItem != null)
                    {
                        viewModelItem.PropertyChanged += RowViewModel_PropertyChanged;
                    }
                }
            }
        }

        private void RowViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected" && !_isSuspended)
            {
                OnPropertyChanged(new PropertyChangedEventArgs("AnySelected"));
                OnPropertyChanged(new PropertyChangedEventArgs("AllSelected"));
            }
            // This runs for every property change of a row, not only IsSelected, and even while
            // suspended, so selecting all of 100 rows raises it 100 times, each with the row as
            // sender and null arguments.
            OnSelectionCountChanged?.Invoke(sender, null);
        }
    }
}
