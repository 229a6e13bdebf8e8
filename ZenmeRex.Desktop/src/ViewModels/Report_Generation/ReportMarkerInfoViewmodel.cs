/*
 * Holds the marker readouts shown in a marker-info widget and maps which of their fields are
 * visible onto report options. Disposal disposes every MarkerInfoDisplay before clearing the list.
 * SetImageInfoParams reads only the first marker to decide which measurement flags to switch on.
 */
using ZenmeRex.Desktop.ViewModels.Report_Generation.Default;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using System.Collections.ObjectModel;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportMarkerInfoViewModel : ReportOverflowItemsViewModel
    {
        private ObservableCollection<MarkerInfoDisplay> _markerInfoViewModels;

        protected override void OnDispose(bool disposing)
        {
            // Entries are disposed first because Clear alone would only drop them from the list.
            foreach (var markerItem in _markerInfoViewModels)
            {
                markerItem.Dispose();
            }
            _markerInfoViewModels.Clear();
            base.OnDispose(disposing);
        }

        public ReportMarkerInfoViewModel()
        {
            _markerInfoViewModels = new ObservableCollection<MarkerInfoDisplay>();
        }

        public ObservableCollection<MarkerInfoDisplay> MarkerInfoViewModels
        {
            get
            {
                return _markerInfoViewModels;
            }
            set
            {
                _markerInfoViewModels = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Does nothing for null options or an empty list. Otherwise the first marker's visibility
        /// settings stand for all markers, and flags are only ever set to true, never cleared.
        /// </summary>
        public void SetImageInfoParams(AdvanceReportMeasurementOptions measurmentOptions)
        {
            if (measurmentOptions != null && MarkerInfoViewModels.Count > 0)
            {
                var marker = MarkerInfoViewModels[0];

                if(marker.Max.Visible)
                {
                    measurmentOptions.Maximum = true;
                }

                if (marker.Min.Visible)
                {
                    measurmentOptions.Minimum = true;
                }

                if (marker.Average.Visible)
                {
                    measurmentOptions.Average = true;
                }

                if (marker.Emissivity.Visible)
                {
                    // The marker's Emissivity field drives the Emmisivity1 flag, not the
                    // Emissivity flag that the image-info rows set.
                    measurmentOptions.Emmisivity1 = true;
                }

                if (marker.Background.Visible)
                {
                    measurmentOptions.Background = true;
                }

                if (marker.StadDeviation.Visible)
                {
                    measurmentOptions.StadDeviation = true;
                }

                if (marker.DeltaT.Visible)
                {
                    measurmentOptions.DeltaT = true;
                }
            }
        }
    }
}
