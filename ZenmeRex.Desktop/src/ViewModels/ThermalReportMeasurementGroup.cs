/*
 * Wraps one date group from a WPF CollectionView as a view model that holds that group's
 * measurement view models, a formatted date heading and a group check state. The constructor
 * copies the group's items and subscribes to each item's PropertyChanged. After that, any property
 * change on an item recomputes IsGroupChecked. NotifyGroupCheck recomputes the same flag on demand
 * from the items of a group passed in.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Report_Generation.ReportMeasurementSelection;
using ZenmeRex.ModelEntities;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportMeasurementGroup : ZenmeRexViewModelBase
    {
        private string _groupBy;
        private bool _isGroupChecked;
        private ObservableCollection<ReportSelectionBaseViewModel> _groups = new ObservableCollection<ReportSelectionBaseViewModel>();

        public string GroupBy
        {
            get => _groupBy;
            set
            {
                _groupBy = value;
                RaisePropertyChanged("GroupBy");
            }
        }

        public bool IsGroupChecked
        {
            get => _isGroupChecked;
            set
            {
                _isGroupChecked = value;
                RaisePropertyChanged("IsGroupChecked");
            }
        }
        public ObservableCollection<ReportSelectionBaseViewModel> Groups { get => _groups; }

        public ThermalReportMeasurementGroup(CollectionViewGroup group)
        {
            foreach (object meas in group.Items)
            {
                // Each item must be a ReportSelectionBaseViewModel; otherwise the cast yields null
                // and the subscription below throws.
                Groups.Add(meas as ReportSelectionBaseViewModel);
                (meas as ReportSelectionBaseViewModel).PropertyChanged += CollectionViewCustomGroup_PropertyChanged;
            }
            // group.Name must be a DateTime or this cast throws; the heading is the month name,
            // two-digit day and four-digit year, uppercased.
            GroupBy = ((DateTime)group.Name).ToString("MMMM dd, yyyy").ToUpper();
        }

        private void CollectionViewCustomGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var meas = sender as ReportSelectionBaseViewModel;
            bool isNotAllGroupSelected = false;
            // Only items sharing the sender's GroupingDate are examined, so the group counts as
            // checked when none of them is unselected.
            isNotAllGroupSelected = Groups.ToList().Exists(m => m.GroupingDate == meas.GroupingDate && !m.IsSelected);
            IsGroupChecked = !isNotAllGroupSelected;
        }

        public void NotifyGroupCheck(ThermalReportMeasurementGroup group)
        {
            // Reads the passed group's items rather than this instance's; an empty group gives
            // true.
            bool isNotAllMeasurementSelected = group.Groups.ToList().Exists(m => !m.IsSelected);
            IsGroupChecked = !isNotAllMeasurementSelected;
        }
    }
}
