/*
 * Lets the user reorder a report's detail bands and applies the new order to the report. The
 * constructor takes a snapshot of the DetailReportBand entries sorted by Level into Bands, giving
 * each a display name looked up from the band's Tag, and decides whether reordering is supported.
 * After the view changes the order of Bands and runs BandMoved, each band's Level is rewritten
 * from its list position between BeginUpdate and EndUpdate, and then ReportBandsOrderChangedEvent
 * is raised.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.DevExpressReports.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DevExpress.XtraReports.UI;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Default
{
    /// <summary>
    /// One row in the reorder list. Name is matched against DetailReportBand.Name when levels are
    /// written back, and DisplayName is the text looked up from the band's Tag.
    /// </summary>
    public class OrderedBandData
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }
    }

    public class ReportBandReorderViewModel : ZenmeRexCatelViewModelBase, IReportBandReorderViewModel, IDisposable
    {
        #region fields

        private IDevExpressReport _devExpressReport;

        #endregion fields

        public event ReportBandsOrderChanged ReportBandsOrderChangedEvent;

        #region methods

        /// <summary>
        /// Each band's Level becomes its index in Bands, so the order [B, A, C] gives B=0, A=1 and
        /// C=2. The counter advances even when no band matches a name, so levels stay aligned with
        /// list positions.
        /// </summary>
        private void OnBandMoved()
        {
            int bandLevel = 0;
            // Batches the level changes. EndUpdate runs before the event, so listeners see the
            // finished order.
            _devExpressReport.Report.BeginUpdate();

            List<DetailReportBand> detailReportBands = _devExpressReport.Report.Bands
                                                            .OfType<DetailReportBand>().ToList();
            foreach (OrderedBandData band in Bands)
            {
                DetailReportBand reportBand = detailReportBands.FirstOrDefault(x => x.Name.Equals(band.Name));
                if (reportBand != null)
                {
                    reportBand.Level = bandLevel;
                }

                bandLevel++;
            }

            _devExpressReport.Report.EndUpdate();
            ReportBandsOrderChangedEvent?.Invoke();
        }

        private ObservableCollection<OrderedBandData> GetBands()
        {
            var reportsBands = new ObservableCollection<OrderedBandData>(_devExpressReport.Report.Bands
                        .OfType<DetailReportBand>().OrderBy(x => x.Level).Select(GetOrderedBand));

            // With zero or one detail band there is nothing to reorder.
            if (reportsBands.Count() <= 1)
            {
                IsBandReorderingSupported = false;
            }

            return reportsBands;
        }

        private OrderedBandData GetOrderedBand(DetailReportBand detailReportBand)
        {
            OrderedBandData orderedBand = new OrderedBandData();
            orderedBand.Name = detailReportBand.Name;
            var displayNameKey = detailReportBand.Tag.ToString();
            // A single band without a key turns reordering off for the whole report, and that
            // band's DisplayName stays null.
            if (string.IsNullOrEmpty(displayNameKey))
            {
                IsBandReorderingSupported = false;
            }
            else
            {
                orderedBand.DisplayName = LanguageLookup.GetString(displayNameKey);
            }

            return orderedBand;
        }

        #endregion methods

        public ReportBandReorderViewModel(IDevExpressReport devExpressReport)
        {
            // Set to true before GetBands, because GetBands and GetOrderedBand only ever set it to
            // false.
            IsBandReorderingSupported = true;
            _devExpressReport = devExpressReport;
            this.Bands = GetBands();

            BandMoved = new RelayCommand((object param) => { OnBandMoved(); });
        }

        public ICommand BandMoved { get; }

        public ObservableCollection<OrderedBandData> Bands { get; set; }

        public bool IsBandReorderingSupported { get; private set; }

        /// <summary>
        /// Empties Bands, drops the report reference and closes the view model with a result of
        /// true.
        /// </summary>
        public void Dispose()
        {
            _devExpressReport = null;
            Bands?.Clear();
            Bands = null;
            CloseViewModel(true);
        }
    }
}
