/*
 * Collects measurement view models under one grouping key, either a capture date rendered as text
 * or an asset or container id with its description, and keeps IsGroupChecked true exactly when no
 * member is unselected. Items join through AddItemToGroup (appended) or InsertItemToGroup (placed
 * first). Both also subscribe the group to the item's PropertyChanged, so any property change on
 * any member re-runs the selection check. RemoveItemFromGroup detaches that subscription, and
 * NotifyGroupCheck lets a caller force the same check from outside.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Measurement.Interface;

namespace ZenmeRex.Desktop.ViewModels.Measurement
{
    public class CollectionViewCustomGroup : ZenmeRexViewModelBase, ICollectionViewCustomGroup
    {
        /// <summary>
        /// Set only by the date constructor; groups built from an asset or container id keep the
        /// default DateTime.
        /// </summary>
        private readonly DateTime _groupingDate;
        private string _groupBy;
        private bool _isGroupChecked;
        private readonly ObservableCollection<BaseMeasurementViewModel> _groups = new ObservableCollection<BaseMeasurementViewModel>();
        private string _groupName;

        /// <summary>
        /// Runs on any property change of any member item. The check is true only if no item in
        /// the group is still unselected.
        /// </summary>
        private void CollectionViewCustomGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            BaseMeasurementViewModel meas = sender as BaseMeasurementViewModel;
            var result = false;
            // In an empty group Exists finds nothing, so the group counts as checked. With three
            // items of which one has IsSelected false, Exists returns true and IsGroupChecked
            // becomes false.
            result = Groups.ToList<BaseMeasurementViewModel>().Exists((m) => { return m.IsSelected == false; });
            IsGroupChecked = result == false ? true : false;
        }
        public CollectionViewCustomGroup(DateTime groupBy)
        {
            _groupingDate = groupBy;
            // The display key uses the full month name, a two-digit day and a four-digit year,
            // formatted with the current culture.
            _groupBy = groupBy.ToString("MMMM dd, yyyy");
        }

        public CollectionViewCustomGroup(string assetOrContainerId, string assetOrContainerDescription)
        {
            _groupBy = assetOrContainerId;
            GroupName = assetOrContainerDescription;
        }

        public DateTime GroupingDate
        {
            get
            {
                return _groupingDate;
            }
        }

        public string GroupBy
        {
            get
            {
                return _groupBy;
            }
            set
            {
                _groupBy = value;
                OnPropertyChanged("GroupBy");
            }
        }

        public bool IsGroupChecked
        {
            get
            {
                return _isGroupChecked;
            }
            set
            {
                _isGroupChecked = value;
                OnPropertyChanged("IsGroupChecked");
            }
        }

        public ObservableCollection<BaseMeasurementViewModel> Groups
        {
            get { return _groups; }
        }

        public string GroupName
        {
            get
            {
                return _groupName;
            }
            set
            {
                _groupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        public void AddItemToGroup(BaseMeasurementViewModel baseMeasurementViewModel)
        {
            _groups.Add(baseMeasurementViewModel);

            // Each call adds another subscription, so an item added twice runs the handler twice
            // per change; the outcome is the same either way.
            baseMeasurementViewModel.PropertyChanged += CollectionViewCustomGroup_PropertyChanged;
        }

        public void InsertItemToGroup(BaseMeasurementViewModel baseMeasurementViewModel)
        {
            _groups.Insert(0, baseMeasurementViewModel);
            baseMeasurementViewModel.PropertyChanged += CollectionViewCustomGroup_PropertyChanged;
        }

        public void NotifyGroupCheck(ICollectionViewCustomGroup group)
        {
            // Reads the items of the group passed in but writes this group's IsGroupChecked.
            var result = group.Groups.ToList<BaseMeasurementViewModel>().Exists((m) => { return m.IsSelected == false; });
            IsGroupChecked = result == false ? true : false;
        }

        public void RemoveItemFromGroup(BaseMeasurementViewModel baseMeasurementViewModel)
        {
            baseMeasurementViewModel.PropertyChanged -= CollectionViewCustomGroup_PropertyChanged;
        }
    }
}
