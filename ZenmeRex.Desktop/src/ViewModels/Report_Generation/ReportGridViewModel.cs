/*
 * Holds the table-of-contents entries and sizing values that a report grid binds to, and raises
 * change notification when any of them is replaced. Setting MaxWidth also derives ListBoxWidth
 * from it, so the two stay linked as long as callers go through MaxWidth.
 */
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using System.Collections.ObjectModel;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportGridViewModel : ReportTemplateUtilizationViewModelBase
    {
        private double _maxWidth;
        private double _listBoxWidth;
        private double _minHeight;
        private ObservableCollection<ThermalReportTocData> _items;

        public ReportGridViewModel()
        {
            _items = new ObservableCollection<ThermalReportTocData>();
        }

        #region Properties

        public ObservableCollection<ThermalReportTocData> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged();
            }
        }

        public double ListBoxWidth
        {
            get => _listBoxWidth;
            set
            {
                _listBoxWidth = value;
                RaisePropertyChanged();
            }
        }

        public double MaxWidth
        {
            get => _maxWidth;
            set
            {
                _maxWidth = value;
                // ListBoxWidth is kept 30 below MaxWidth, so a MaxWidth of 400 gives 370. Its own
                // notification fires before the one for MaxWidth.
                ListBoxWidth = _maxWidth - 30;
                RaisePropertyChanged();
            }
        }

        public double MinHeight
        {
            get => _minHeight;
            set
            {
                _minHeight = value;
                RaisePropertyChanged();
            }
        }
        #endregion
    }
}
