/*
 * Splits thermal report widgets between one main page and overflow child pages. PrepareReportPages
 * walks WidgetsOrder, trims each marker-info, annotation or photo-notes widget to the space below
 * its Y, and queues the cut-off items as new IsExtraData widgets in
 * _thermalReportChildPageMeasurementViewModelData. ModifyPlacementOfWidgets then stacks each key's
 * followers beneath it, and whatever stays in _reportData becomes the main page.
 * PrepareReportChildPages must run afterwards, since it drains that queue page by page. A shared Y
 * cursor, remaining height and move-to-next-page flag carry state between its per-type methods.
 * IsPlacementModified stops a widget already reflowed as a follower from being trimmed again as a
 * key.
 */
using ZenmeRex.Logger;
using ZenmeRex.Desktop.Services.Base;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Desktop.ViewModels.Report_Generation.Default;
using ZenmeRex.Desktop.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Globalization;

namespace ZenmeRex.Desktop.Services.Default
{
    public class ThermalReportPageBreakFactory : BaseReportPageBreakFactoryService
    {
        #region Constants
        public const double MARKERSPERPAGE = 35;
        public const int MARKERSPERCHILDPAGE = 37;
        /// <summary>
        /// Each marker-info row takes 22 units, so a marker-info Height is row count × 22 plus the
        /// header; 10 rows give 270.
        /// </summary>
        public const double MARKERINFOROWHEIGHT = 22.0;
        /// <summary>
        /// The 50-unit header is reserved above marker-info and annotation widgets and is added to
        /// their Height.
        /// </summary>
        public const double MARKERINFOHEADERHEIGHT = 50.0;
        /// <summary>
        /// Each row of photo notes is 200 units tall and holds PHOTONOTES_PERROW images, so image
        /// capacity is whole rows × 2.
        /// </summary>
        private const double PHOTONOTEIMAGE_HEIGHT = 200;
        private const int PHOTONOTES_PERROW = 2;
        #endregion

        #region Fields
        /// <summary>
        /// Keys of the widgets that follow the key now handled in PrepareReportPages, taken from
        /// WidgetsOrder and read by ModifyPlacementOfWidgets; null when the key has no entry.
        /// </summary>
        private List<string> _measurementsOrder;
        #endregion

        #region Methods
        /// <summary>
        /// Estimates an annotation's height by laying out each text value in Helvetica 12 wrapped
        /// at 300 units, rounding each up and summing, plus a margin; values measuring 15.96 and
        /// 31.92 give 16 + 32 + 6 = 54. With no values the result is 6.
        /// </summary>
        private double GetHeightRequiredForNotes(ReportAnnotationViewModel reportAnnotationViewModel)
        {
            double height = 0;

            foreach (string text in reportAnnotationViewModel.AnnotationValues)
            {
                FormattedText formattedText = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Helvetica"), 12, Brushes.Black);
                // Wrapping at 300 units makes long text grow taller rather than wider, so the
                // measured height reflects the number of wrapped lines.
                formattedText.MaxTextWidth = 300;
                // Rounding each value up before summing keeps fractions from under-counting; three
                // values of 15.2 give 48, not 45.6.
                height += Math.Ceiling(formattedText.Height);
            }
            // The 6-unit margin is added once per annotation, not per text value.
            return height + 6;
        }

        /// <summary>
        /// Trims an annotation widget on the main page to the notes that fit between its header and
        /// the page bottom and queues the rest for an overflow page under the same key.
        /// </summary>
        private void AnnotationDataPlacement(string item)
        {
            if (_reportData.TryGetValue(item, out ReportTemplateUtilizationViewModelBase reportTemplateUtilizationViewModelBase))
            {
                // Reset here so the flag reflects only this widget; it is set again below when
                // notes are left over, which makes ModifyPlacementOfWidgets push every follower of
                // this key to the next page.
                _moveWidgetsToNextPage = false;
                ReportAnnotationsViewModel reportAnnotationsViewModel = reportTemplateUtilizationViewModelBase as ReportAnnotationsViewModel;

                // A widget already reflowed as a follower by CalculateNextAnnotationsInfoPlacement
                // keeps that layout and is not trimmed again.
                if (reportAnnotationsViewModel.IsPlacementModified) return;

                // Space below the header, rounded to the nearest whole unit; if PAGEHEIGHT exceeds
                // Y + 50 by 142.4, the space is 142.
                double remainingHeight = Convert.ToInt32(PAGEHEIGHT - (reportAnnotationsViewModel.Y + MARKERINFOHEADERHEIGHT));

                // The notes are copied out and the collection replaced, so the loop rebuilds the
                // visible list from the front while the copy holds what is still unplaced.
                List<ReportAnnotationViewModel> remaningNoteValues = reportAnnotationsViewModel.ReportAnnotationViewModels.ToList();

                reportAnnotationsViewModel.ReportAnnotationViewModels = new ObservableCollection<ReportAnnotationViewModel>();
                double totalHeight = 0;
                while (remaningNoteValues.Any())
                {
                    ReportAnnotationViewModel reportAnnotationViewModel = remaningNoteValues[0];
                    double heightForNotes = GetHeightRequiredForNotes(reportAnnotationViewModel);
                    // A note fits only when strictly shorter than the space left; the first that
                    // does not fit stops the loop, so later, shorter notes are not pulled forward
                    // and order is kept.
                    if (heightForNotes < remainingHeight)
                    {
                        reportAnnotationsViewModel.ReportAnnotationViewModels.Add(reportAnnotationViewModel);
                        remainingHeight -= heightForNotes;
                        remaningNoteValues.RemoveAt(0);
                        totalHeight += heightForNotes;
                    }
                    else
                    {
                        break;
                    }
                }

                // Leftover notes become a new visible IsExtraData widget with the same X and
                // Width; Add throws if the key is already queued, which PrepareReportPages catches
                // and logs.
                if (remaningNoteValues.Any())
                {
                    _moveWidgetsToNextPage = true;
                    ReportAnnotationsViewModel extraAnnotationViewModels = new ReportAnnotationsViewModel();
                    extraAnnotationViewModels.IsVisible = true;
                    extraAnnotationViewModels.IsExtraData = true;
                    extraAnnotationViewModels.Width = reportAnnotationsViewModel.Width;
                    extraAnnotationViewModels.X = reportAnnotationsViewModel.X;
                    extraAnnotationViewModels.ReportAnnotationViewModels = new ObservableCollection<ReportAnnotationViewModel>(remaningNoteValues);
                    _thermalReportChildPageMeasurementViewModelData.Add(item, extraAnnotationViewModels);
                }
                // Height counts only the notes kept plus the header; kept notes of 54 and 40 give
                // 144.
                reportAnnotationsViewModel.Height = totalHeight + MARKERINFOHEADERHEIGHT;
            }
        }

        /// <summary>
        /// Reflows an annotation widget placed as a follower into remainingHeight, the space below
        /// the previous widget; ModifyPlacementOfWidgets sets its Y afterwards and uses the Height
        /// set here to move on.
        /// </summary>
        private void CalculateNextAnnotationsInfoPlacement(double remainingHeight, string item)
        {
            if (_reportData.TryGetValue(item, out ReportTemplateUtilizationViewModelBase reportTemplateUtilizationViewModelBase))
            {
                ReportAnnotationsViewModel reportAnnotationsViewModel = reportTemplateUtilizationViewModelBase as ReportAnnotationsViewModel;
                // Marking it stops AnnotationDataPlacement from trimming it again if this key also
                // comes up later as a WidgetsOrder key.
                reportAnnotationsViewModel.IsPlacementModified = true;
                // The header is reserved first, so with 200 units left only notes totalling under
                // 150 are kept.
                remainingHeight -= MARKERINFOHEADERHEIGHT;

                List<ReportAnnotationViewModel> remaningNoteValues = reportAnnotationsViewModel.ReportAnnotationViewModels.ToList();

                reportAnnotationsViewModel.ReportAnnotationViewModels = new ObservableCollection<ReportAnnotationViewModel>();

                double totalHeight = 0;
                while (remaningNoteValues.Any())
                {
                    ReportAnnotationViewModel reportAnnotationViewModel = remaningNoteValues[0];
                    double heightForNotes = GetHeightRequiredForNotes(reportAnnotationViewModel);
                    if (heightForNotes < remainingHeight)
                    {
                        reportAnnotationsViewModel.ReportAnnotationViewModels.Add(reportAnnotationViewModel);
                        remainingHeight -= heightForNotes;
                        remaningNoteValues.RemoveAt(0);
                        totalHeight += heightForNotes;
                    }
                    else
                    {
                        break;
                    }
                }
                // Unlike AnnotationDataPlacement, leftovers here do not set
                // _moveWidgetsToNextPage; ModifyPlacementOfWidgets decides from the new Y and
                // Height whether later followers still fit.
                if (remaningNoteValues.Any())
                {
                    ReportAnnotationsViewModel remainingReportAnnotationsViewModel = new ReportAnnotationsViewModel();
                    remainingReportAnnotationsViewModel.IsVisible = true;
                    remainingReportAnnotationsViewModel.IsExtraData = true;
                    remainingReportAnnotationsViewModel.Width = reportAnnotationsViewModel.Width;
                    remainingReportAnnotationsViewModel.X = reportAnnotationsViewModel.X;
                    remainingReportAnnotationsViewModel.ReportAnnotationViewModels = new ObservableCollection<ReportAnnotationViewModel>(remaningNoteValues);
                    _thermalReportChildPageMeasurementViewModelData.Add(item, remainingReportAnnotationsViewModel);

                }
                // Same Height rule as the main-page split: kept notes plus the header.
                reportAnnotationsViewModel.Height = totalHeight + MARKERINFOHEADERHEIGHT;
            }
        }

        /// <summary>
        /// Builds the main page: each WidgetsOrder key is trimmed by its type-specific method, then
        /// its followers are stacked below it; every widget still in _reportData afterwards lands
        /// on one page that carries the report's _id.
        /// </summary>
        protected override void PrepareReportPages()
        {
            // Keys are handled in WidgetsOrder's enumeration order, which decides which widget
            // claims page space first.
            foreach (string item in WidgetsOrder.Keys)
            {
                try
                {
                    List<string> measurementOrder = null;
                    // Cleared for each key so a key with no follower list cannot reuse the
                    // previous key's list.
                    _measurementsOrder = null;
                    if (WidgetsOrder != null && WidgetsOrder.TryGetValue(item, out measurementOrder))
                    {
                        _measurementsOrder = measurementOrder;
                    }
                    // Dispatch is by key prefix; a key with any other prefix is not trimmed but
                    // can still position its followers below it.
                    if (item.StartsWith("MarkerInfo"))
                    {
                        MarkerInfoPlacement(item);
                    }
                    else if (item.StartsWith("Notes"))
                    {
                        NotesInfoPlacement(item);
                    }
                    else if (item.StartsWith("Annotations"))
                    {
                        AnnotationDataPlacement(item);
                    }
                    else if (item.StartsWith("Acoustic Photo Notes Image"))
                    {
                        PhotoNotesPlacement(item);
                    }
                    // Followers are stacked only when the list has at least one entry.
                    if (_measurementsOrder?.Count > 0)
                    {
                        ModifyPlacementOfWidgets(item);
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one key is logged and the loop moves on to the next key;
                    // changes already made to that key's widget before the failure remain.
                    ZenmeRexLogger.Logger.LogException("Issue with placement of the measurements " + item, ex);
                }
            }
            // Widgets moved away by PrepareWidgetsToNextPage were removed from _reportData, so
            // only the ones that stayed appear on this page.
            ThermalReportPreviewMeasurementDataViewModel thermalReportPreviewMeasurementDataViewModel = new ThermalReportPreviewMeasurementDataViewModel(string.Empty);
            thermalReportPreviewMeasurementDataViewModel.ViewModels = new ObservableCollection<ReportTemplateUtilizationViewModelBase>(_reportData?.Values);
            thermalReportPreviewMeasurementDataViewModel.Id = _id;
            _reportPages.Add(thermalReportPreviewMeasurementDataViewModel);
        }
        /// <summary>
        /// Drains the overflow queue into child pages: each pass starts a fresh page at Y 10 with
        /// the full PAGEHEIGHT, places queued widgets in key order until one sets the next-page
        /// flag, and emits the page. The per-type methods remove finished keys or replace them with
        /// their leftovers between passes.
        /// </summary>
        protected override void PrepareReportChildPages()
        {
            while (_thermalReportChildPageMeasurementViewModelData?.Count > 0)
            {
                // Iteration runs over a copy because the per-type methods remove or replace queue
                // entries, and changing a Dictionary while enumerating its keys throws.
                Dictionary<string, ReportTemplateUtilizationViewModelBase> workingDictionary = new Dictionary<string, ReportTemplateUtilizationViewModelBase>(_thermalReportChildPageMeasurementViewModelData);

                // These four values are the page state shared with the per-type child-page methods
                // and are reset before each page.
                _thermalReportChildCurrentPageMeasurementViewModelData = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();
                _remainingHeightInChildPage = PAGEHEIGHT;
                _currentYAxis = 10d;
                _moveWidgetsToNextChildPage = false;
                foreach (string item in workingDictionary.Keys)
                {
                    // Once a widget has filled the page, the remaining keys stay queued for the
                    // next pass.
                    if (_moveWidgetsToNextChildPage)
                    {
                        break;
                    }
                    if (item.StartsWith("MarkerInfo"))
                    {
                        PrepareMarkerInfoInChildPages(item);
                    }
                    else if (item.StartsWith("Notes"))
                    {
                        PrepareNotesInfoInChildPages(item);
                    }
                    else if (item.StartsWith("Annotations"))
                    {
                        PrepareAnnotationsInChildPages(item);
                    }
                    // This is a separate if rather than else if, so every key other than a
                    // photo-notes key is also passed to PrepareWidgetsInChildPages, including
                    // those just handled by the three branches above.
                    if (item.StartsWith("Acoustic Photo Notes Image"))
                    {
                        PreparePhotoNotesInChildPages(item);
                    }
                    else
                        PrepareWidgetsInChildPages(item);
                }

                // A page is emitted even if no widget was added to it in this pass.
                ThermalReportPreviewMeasurementDataViewModel thermalReportPreviewMeasurementDataViewModel = new ThermalReportPreviewMeasurementDataViewModel(string.Empty);
                thermalReportPreviewMeasurementDataViewModel.ViewModels = new ObservableCollection<ReportTemplateUtilizationViewModelBase>(_thermalReportChildCurrentPageMeasurementViewModelData?.Values.ToList());
                // Child pages are marked IsChild and not selectable, and get no _id.
                thermalReportPreviewMeasurementDataViewModel.IsChild = true;
                thermalReportPreviewMeasurementDataViewModel.IsAllowToSelect = false;
                _reportPages.Add(thermalReportPreviewMeasurementDataViewModel);
            }
        }
        /// <summary>
        /// Places the queued annotation widget at the page cursor, keeps the notes that fit and
        /// puts the rest back in the queue under the same key.
        /// </summary>
        private void PrepareAnnotationsInChildPages(string id)
        {
            if (!_moveWidgetsToNextChildPage)
            {
                if (_thermalReportChildPageMeasurementViewModelData.TryGetValue(id, out ReportTemplateUtilizationViewModelBase reportTemplateUtilizationViewModelBase))
                {
                    ReportAnnotationsViewModel reportAnnotationsViewModel = reportTemplateUtilizationViewModelBase as ReportAnnotationsViewModel;
                    // A key that follows another widget in WidgetsOrder continues at the cursor
                    // with the header reserved; any other key starts at Y 10 with a fixed 740
                    // units of space, whatever is already on the page.
                    if (WidgetsOrder?.Count > 0 && WidgetsOrder.Values.ToList().Exists(x => x.Contains(id)))
                    {
                        reportAnnotationsViewModel.Y = _currentYAxis;
                        _remainingHeightInChildPage -= MARKERINFOHEADERHEIGHT;
                    }
                    else
                    {
                        reportAnnotationsViewModel.Y = 10;
                        _remainingHeightInChildPage = 740;
                    }
                    // Added before the notes are cut; the page holds this same object, so the
                    // trimming below shows on the page.
                    _thermalReportChildCurrentPageMeasurementViewModelData.Add(id, reportAnnotationsViewModel);
                    List<ReportAnnotationViewModel> remaningNoteValues = reportAnnotationsViewModel.ReportAnnotationViewModels.ToList();

                    reportAnnotationsViewModel.ReportAnnotationViewModels = new ObservableCollection<ReportAnnotationViewModel>();

                    double totalHeight = 0;
                    while (remaningNoteValues.Any())
                    {
                        ReportAnnotationViewModel reportAnnotationViewModel = remaningNoteValues[0];
                        double heightForNotes = GetHeightRequiredForNotes(reportAnnotationViewModel);
                        // The first note of a widget at Y 10 is always kept even if taller than
                        // the space, so a note taller than a whole page is still placed once the
                        // widget starts a page.
                        if (heightForNotes < _remainingHeightInChildPage || (totalHeight == 0 && reportAnnotationsViewModel.Y == 10))
                        {
                            reportAnnotationsViewModel.ReportAnnotationViewModels.Add(reportAnnotationViewModel);
                            _remainingHeightInChildPage -= heightForNotes;
                            remaningNoteValues.RemoveAt(0);
                            totalHeight += heightForNotes;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (remaningNoteValues.Any())
                    {
                        ReportAnnotationsViewModel remainingReportAnnotationsViewModel = new ReportAnnotationsViewModel();
                        remainingReportAnnotationsViewModel.Width = reportAnnotationsViewModel.Width;
                        remainingReportAnnotationsViewModel.X = reportAnnotationsViewModel.X;
                        remainingReportAnnotationsViewModel.IsExtraData = true;
                        remainingReportAnnotationsViewModel.ReportAnnotationViewModels = new ObservableCollection<ReportAnnotationViewModel>(remaningNoteValues);
                        // The indexer overwrites the queued entry with the leftover, so the next
                        // pass resumes with the first note that did not fit.
                        _thermalReportChildPageMeasurementViewModelData[id] = remainingReportAnnotationsViewModel;
                    }
                    else
                    {
                        // Every note was placed, so the key leaves the queue.
                        _thermalReportChildPageMeasurementViewModelData.Remove(id);
                    }

                    reportAnnotationsViewModel.Height = totalHeight + MARKERINFOHEADERHEIGHT;

                    // The cursor moves to the widget's bottom with no gap, and the space left is
                    // recomputed from it rather than from the running subtraction.
                    _currentYAxis = reportAnnotationsViewModel.Y + reportAnnotationsViewModel.Height;
                    _remainingHeightInChildPage = PAGEHEIGHT - _currentYAxis;

                    // Running out of space ends the page; later keys in this pass are skipped by
                    // the loop and by each method's own flag check.
                    if (_remainingHeightInChildPage <= 0)
                    {
                        _moveWidgetsToNextChildPage = true;
                    }
                }
            }
        }
        /// <summary>
        /// Places the queued marker-info widget at the page cursor with as many rows as fit and
        /// queues the remaining rows under the same key.
        /// </summary>
        private void PrepareMarkerInfoInChildPages(string id)
        {
            if (!_moveWidgetsToNextChildPage)
            {
                if (_thermalReportChildPageMeasurementViewModelData.TryGetValue(id, out ReportTemplateUtilizationViewModelBase reportTemplateUtilizationViewModelBase))
                {
                    ReportMarkerInfoViewModel reportMarkerInfoViewModel = reportTemplateUtilizationViewModelBase as ReportMarkerInfoViewModel;
                    // A following key continues at the cursor with the header subtracted; any
                    // other key restarts at Y 10 with 740 units and no header subtracted.
                    if (WidgetsOrder?.Count > 0 && WidgetsOrder.Values.ToList().Exists(x => x.Contains(id)))
                    {
                        reportMarkerInfoViewModel.Y = _currentYAxis;
                        _remainingHeightInChildPage -= MARKERINFOHEADERHEIGHT;
                    }
                    else
                    {
                        reportMarkerInfoViewModel.Y = 10;
                        _remainingHeightInChildPage = 740;
                    }
                    // Rows are rounded to nearest, not down: 740 / 22 = 33.6 gives 34 rows and a
                    // Height of 34 × 22 + 50 = 798.
                    int remainingRowsCount = Convert.ToInt32((_remainingHeightInChildPage) / MARKERINFOROWHEIGHT);
                    // Negative space would give a negative count, so it is clamped to 0.
                    remainingRowsCount = remainingRowsCount > 0 ? remainingRowsCount : 0;
                    // When not even one row fits, the widget is neither added nor changed and
                    // stays queued for a later page.
                    if (remainingRowsCount == 0)
                    {
                        return;
                    }
                    _thermalReportChildCurrentPageMeasurementViewModelData.Add(id, reportMarkerInfoViewModel);
                    // The first remainingRowsCount rows stay; the tail, for example the last 16 of
                    // 50 rows when 34 fit, becomes a new IsExtraData widget that replaces the
                    // queued entry.
                    if (reportMarkerInfoViewModel.MarkerInfoViewModels?.Count > remainingRowsCount)
                    {
                        ReportMarkerInfoViewModel remainingReportMarkerViewModel = new ReportMarkerInfoViewModel();
                        remainingReportMarkerViewModel.Width = reportMarkerInfoViewModel.Width;
                        remainingReportMarkerViewModel.X = reportMarkerInfoViewModel.X;
                        remainingReportMarkerViewModel.IsExtraData = true;
                        remainingReportMarkerViewModel.MarkerInfoViewModels = new ObservableCollection<MarkerInfoDisplay>(reportMarkerInfoViewModel.MarkerInfoViewModels.ToList().GetRange(remainingRowsCount, reportMarkerInfoViewModel.MarkerInfoViewModels.Count - remainingRowsCount));
                        _thermalReportChildPageMeasurementViewModelData[id] = remainingReportMarkerViewModel;
                        List<MarkerInfoDisplay> currentPageMarkers = reportMarkerInfoViewModel.MarkerInfoViewModels.ToList();
                        currentPageMarkers.RemoveRange(remainingRowsCount, reportMarkerInfoViewModel.MarkerInfoViewModels.Count - remainingRowsCount);
                        reportMarkerInfoViewModel.MarkerInfoViewModels = new ObservableCollection<MarkerInfoDisplay>(currentPageMarkers);
                    }
                    else
                    {
                        _thermalReportChildPageMeasurementViewModelData.Remove(id);
                    }

                    // Height comes from the rows actually kept, so a widget with fewer rows than
                    // the space allows ends higher up.
                    reportMarkerInfoViewModel.Height = Convert.ToDouble((reportMarkerInfoViewModel.MarkerInfoViewModels?.Count() * MARKERINFOROWHEIGHT)) + MARKERINFOHEADERHEIGHT;

                    _currentYAxis = reportMarkerInfoViewModel.Y + reportMarkerInfoViewModel.Height;
                    _remainingHeightInChildPage = PAGEHEIGHT - _currentYAxis;

                    if (_remainingHeightInChildPage <= 0)
                    {
                        _moveWidgetsToNextChildPage = true;
                    }
                }
            }

        }
        /// <summary>
        /// Places the queued photo-notes widget at the page cursor with as many whole rows of
        /// images as fit and queues the remaining images.
        /// </summary>
        private void PreparePhotoNotesInChildPages(string id)
        {
            if (!_moveWidgetsToNextChildPage)
            {
                if (_thermalReportChildPageMeasurementViewModelData.TryGetValue(id, out ReportTemplateUtilizationViewModelBase reportTemplateUtilizationViewModelBase))
                {
                    ReportPhotoNoteViewModel reportPhotoNoteViewModel = reportTemplateUtilizationViewModelBase as ReportPhotoNoteViewModel;

                    // A following key continues at the cursor and keeps the running space with no
                    // header reserved.
                    if (WidgetsOrder?.Count > 0 && WidgetsOrder.Values.ToList().Exists(x => x.Contains(id)))
                    {
                        reportPhotoNoteViewModel.Y = _currentYAxis;
                    }
                    else
                    {
                        reportPhotoNoteViewModel.Y = 10;
                        _remainingHeightInChildPage = PAGEHEIGHT;
                    }

                    // A key that does not follow another starts at Y 10 with the whole page
                    // height, not 740. Only whole rows that fit are counted.
                    int remainingRowsCount = Convert.ToInt32(Math.Floor(_remainingHeightInChildPage / PHOTONOTEIMAGE_HEIGHT)) * PHOTONOTES_PERROW;
                    remainingRowsCount = remainingRowsCount > 0 ? remainingRowsCount : 0;
                    // With less than one full 200-unit row of space, the widget is not added and
                    // stays queued for a later page.
                    if (remainingRowsCount == 0)
                    {
                        return;
                    }

                    _thermalReportChildCurrentPageMeasurementViewModelData.Add(id, reportPhotoNoteViewModel);

                    // Images past the fitted count, for example the last 3 of 7 when 4 fit,
                    // replace the queued entry as a new IsExtraData widget.
                    if (reportPhotoNoteViewModel.PhotoNotes?.Count > remainingRowsCount)
                    {
                        ReportPhotoNoteViewModel remainingReportPhotoNoteViewModel = new ReportPhotoNoteViewModel();
                        remainingReportPhotoNoteViewModel.Width = reportPhotoNoteViewModel.Width;
                        remainingReportPhotoNoteViewModel.X = reportPhotoNoteViewModel.X;
                        remainingReportPhotoNoteViewModel.IsExtraData = true;
                        remainingReportPhotoNoteViewModel.PhotoNotes = new List<BitmapSource>(reportPhotoNoteViewModel.PhotoNotes.GetRange(remainingRowsCount, reportPhotoNoteViewModel.PhotoNotes.Count - remainingRowsCount));
                        _thermalReportChildPageMeasurementViewModelData[id] = remainingReportPhotoNoteViewModel;
                        List<BitmapSource> currentPagePhotoNotes = reportPhotoNoteViewModel.PhotoNotes.ToList();
                        currentPagePhotoNotes.RemoveRange(remainingRowsCount, reportPhotoNoteViewModel.PhotoNotes.Count - remainingRowsCount);
                        reportPhotoNoteViewModel.PhotoNotes = currentPagePhotoNotes;
                    }
                    else
                    {
                        _thermalReportChildPageMeasurementViewModelData.Remove(id);
                    }

                    // This uses the same height rule as on the main page: two images per 200-unit
                    // row.
                    if (reportPhotoNoteViewModel.PhotoNotes?.Count() % PHOTONOTES_PERROW == 0)
                    {
                        reportPhotoNoteViewModel.Height = Convert.ToDouble((reportPhotoNoteViewModel.PhotoNotes?.Count() * 100));
                    }
                    else
                        reportPhotoNoteViewModel.Height = Convert.ToDouble(((reportPhotoNoteViewModel.PhotoNotes?.Count() + 1) / PHOTONOTES_PERROW * PHOTONOTEIMAGE_HEIGHT));

                    // The cursor moves to the widget's bottom with no gap before the next key.
                    _currentYAxis = reportPhotoNoteViewModel.Y + reportPhotoNoteViewModel.Height;
                    _remainingHeightInChildPage = PAGEHEIGHT - _currentYAxis;

                    if (_remainingHeightInChildPage <= 0)
                    {
                        _moveWidgetsToNextChildPage = true;
                    }
                }
            }
        }
        /// <summary>
        /// Trims a photo-notes widget on the main page to the whole rows that fit below its Y and
        /// queues the remaining images for an overflow page.
        /// </summary>
        private void PhotoNotesPlacement(string item)
        {
            if (_reportData.TryGetValue(item, out ReportTemplateUtilizationViewModelBase reportTemplateUtilizationViewModelBase))
            {
                _moveWidgetsToNextPage = false;
                ReportPhotoNoteViewModel reportPhotoNoteViewModel = reportTemplateUtilizationViewModelBase as ReportPhotoNoteViewModel;

                // Skipped when the widget was already reflowed as a follower by
                // CalculateNextPhotoNotesPlacement.
                if (reportPhotoNoteViewModel.IsPlacementModified) return;

                // Photo notes fit in whole rows of two. The space from Y to the page bottom is
                // divided by the 200-unit image height, rounded down to a whole number, then
                // doubled. For example, 450 units of space gives 2.25, which rounds to 2 rows, so
                // 4 images fit.
                int rowsCount = Convert.ToInt32(Math.Floor(Convert.ToInt32((PAGEHEIGHT - reportPhotoNoteViewModel.Y)) / PHOTONOTEIMAGE_HEIGHT)) * PHOTONOTES_PERROW;

                if (reportPhotoNoteViewModel.PhotoNotes.Count > rowsCount)
                {
                    // Setting the flag makes ModifyPlacementOfWidgets move every follower of this
                    // key to the next page.
                    _moveWidgetsToNextPage = true;
                    ReportPhotoNoteViewModel extraReportPhotoNoteViewModel = new ReportPhotoNoteViewModel();
                    extraReportPhotoNoteViewModel.IsVisible = true;
                    extraReportPhotoNoteViewModel.IsExtraData = true;
                    extraReportPhotoNoteViewModel.Width = reportPhotoNoteViewModel.Width;
                    extraReportPhotoNoteViewModel.X = reportPhotoNoteViewModel.X;
                    // The overflow images are copied into a new list before the trim below, since
                    // that trim works on the widget's own list.
                    extraReportPhotoNoteViewModel.PhotoNotes = new List<BitmapSource>(reportPhotoNoteViewModel.PhotoNotes.ToList().GetRange(rowsCount, reportPhotoNoteViewModel.PhotoNotes.Count - rowsCount));
                    _thermalReportChildPageMeasurementViewModelData.Add(item, extraReportPhotoNoteViewModel);
                    // This is the widget's own list rather than a copy, so RemoveRange cuts it in
                    // place.
                    List<BitmapSource> currentPageMarkers = reportPhotoNoteViewModel.PhotoNotes;
                    currentPageMarkers.RemoveRange(rowsCount, reportPhotoNoteViewModel.PhotoNotes.Count - rowsCount);
                    reportPhotoNoteViewModel.PhotoNotes = currentPageMarkers;
                }
                // Even and odd counts both give 200 units per started row: 4 images give 4 × 100 =
                // 400, and 3 give (3 + 1) / 2 × 200 = 400 with integer division.
                if (reportPhotoNoteViewModel.PhotoNotes?.Count() % PHOTONOTES_PERROW == 0)
                {
                    reportPhotoNoteViewModel.Height = Convert.ToDouble((reportPhotoNoteViewModel.PhotoNotes?.Count() * 100));
                }
                else
                    reportPhotoNoteViewModel.Height = Convert.ToDouble(((reportPhotoNoteViewModel.PhotoNotes?.Count() + 1) / PHOTONOTES_PERROW * PHOTONOTEIMAGE_HEIGHT));
            }
        }
        /// <summary>
        /// Trims a marker-info widget on the main page to the rows that fit between its header and
        /// the page bottom and queues the remaining rows.
        /// </summary>
        private void MarkerInfoPlacement(string item)
        {
            if (_reportData.TryGetValue(item, out ReportTemplateUtilizationViewModelBase reportTemplateUtilizationViewModelBase))
            {
                _moveWidgetsToNextPage = false;
                ReportMarkerInfoViewModel reportMarkerInfoViewModel = reportTemplateUtilizationViewModelBase as ReportMarkerInfoViewModel;

                if (reportMarkerInfoViewModel.IsPlacementModified) return;

                // The space is rounded to an int, then the division is rounded to nearest: 300
                // units gives 13.6, so 14 rows.
                int remainingRowsCount = Convert.ToInt32((Convert.ToInt32(PAGEHEIGHT - (reportMarkerInfoViewModel.Y + MARKERINFOHEADERHEIGHT))) / MARKERINFOROWHEIGHT);

                // Only when rows overflow is the flag set and the tail queued; Add throws if the
                // key is already queued, and the exception is logged by PrepareReportPages.
                if (reportMarkerInfoViewModel.MarkerInfoViewModels.Count > remainingRowsCount)
                {
                    _moveWidgetsToNextPage = true;
                    ReportMarkerInfoViewModel extraReportMarkerViewModel = new ReportMarkerInfoViewModel();
                    extraReportMarkerViewModel.IsVisible = true;
                    extraReportMarkerViewModel.IsExtraData = true;
                    extraReportMarkerViewModel.Width = reportMarkerInfoViewModel.Width;
                    extraReportMarkerViewModel.X = reportMarkerInfoViewModel.X;
                    extraReportMarkerViewModel.MarkerInfoViewModels = new ObservableCollection<MarkerInfoDisplay>(reportMarkerInfoViewModel.MarkerInfoViewModels.ToList().GetRange(remainingRowsCount, reportMarkerInfoViewModel.MarkerInfoViewModels.Count - remainingRowsCount));
                    _thermalReportChildPageMeasurementViewModelData.Add(item, extraReportMarkerViewModel);
                    List<MarkerInfoDisplay> currentPageMarkers = reportMarkerInfoViewModel.MarkerInfoViewModels.ToList();
                    currentPageMarkers.RemoveRange(remainingRowsCount, reportMarkerInfoViewModel.MarkerInfoViewModels.Count - remainingRowsCount);
                    reportMarkerInfoViewModel.MarkerInfoViewModels = new ObservableCollection<MarkerInfoDisplay>(currentPageMarkers);
                }
                // Height covers the kept rows plus the header; 14 rows give 14 × 22 + 50 = 358.
                reportMarkerInfoViewModel.Height = Convert.ToDouble((reportMarkerInfoViewModel.MarkerInfoViewModels?.Count() * MARKERINFOROWHEIGHT)) + MARKERINFOHEADERHEIGHT;
            }
        }

        /// <summary>
        /// Moves a widget whole from the main page to the overflow queue; nothing happens if the
        /// key is no longer in _reportData, and Add throws if the key is already queued.
        /// </summary>
        private void PrepareWidgetsToNextPage(string item)
        {
            if (_reportData.TryGetValue(item, out ReportTemplateUtilizationViewModelBase reportTemplateUtilizationViewModelBase))
            {
                _thermalReportChildPageMeasurementViewModelData.Add(item, reportTemplateUtilizationViewModelBase);
                // Removing it keeps the widget off the main page built at the end of
                // PrepareReportPages and makes later TryGetValue calls on this key fail.
                _reportData.Remove(item);
            }
        }

        /// <summary>
        /// Stacks the followers in _measurementsOrder below widgetName, each 5 units under the
        /// previous one, splitting marker-info, notes, annotation and photo-notes followers to the
        /// space left and sending anything that does not fit, plus everything after it, to the
        /// overflow queue.
        /// </summary>
        private void ModifyPlacementOfWidgets(string widgetName)
        {
            // If widgetName is not in _reportData, both stay 0, so the first follower starts at Y
            // 0 with no space counted.
            double remainingHeight = 0; double nextYAxis = 0;
            if (_reportData.TryGetValue(widgetName, out ReportTemplateUtilizationViewModelBase reportTemplateUtilizationViewModelBase))
            {
                // A 5-unit gap separates stacked widgets: a widget at Y 100 with Height 200 puts
                // the next one at 305.
                nextYAxis = reportTemplateUtilizationViewModelBase.Y + reportTemplateUtilizationViewModelBase.Height + 5;
                remainingHeight = PAGEHEIGHT - nextYAxis;
                if (remainingHeight <= 0)
                {
                    _moveWidgetsToNextPage = true;
                }
            }
            // Once the flag is set, by the key's own trimming or by any follower, every remaining
            // follower is moved whole to the next page.
            foreach (string item in _measurementsOrder)
            {
                if (!_moveWidgetsToNextPage)
                {
                    if (item.StartsWith("MarkerInfo"))
                    {
                        // The split methods work on the space measured before Y is set; if they
                        // move the widget away, the TryGetValue below fails and no position is
                        // assigned.
                        CalculateNextMarkerInfoPlacement(remainingHeight, item);
                        if (_reportData.TryGetValue(item, out reportTemplateUtilizationViewModelBase))
                        {
                            reportTemplateUtilizationViewModelBase.Y = nextYAxis;
                            nextYAxis = reportTemplateUtilizationViewModelBase.Y + reportTemplateUtilizationViewModelBase.Height + 5;
                            remainingHeight = PAGEHEIGHT - nextYAxis;
                            if (remainingHeight <= 0)
                            {
                                _moveWidgetsToNextPage = true;
                            }
                        }
                    }
                    else if (item.StartsWith("Notes"))
                    {
                        CalculateNextNotesInfoPlacement(remainingHeight, item);
                        if (_reportData.TryGetValue(item, out reportTemplateUtilizationViewModelBase))
                        {
                            reportTemplateUtilizationViewModelBase.Y = nextYAxis;
                            nextYAxis = reportTemplateUtilizationViewModelBase.Y + reportTemplateUtilizationViewModelBase.Height + 5;
                            remainingHeight = PAGEHEIGHT - nextYAxis;
                            if (remainingHeight <= 0)
                            {
                                _moveWidgetsToNextPage = true;
                            }
                        }
                    }
                    else if (item.StartsWith("Annotations"))
                    {
                        CalculateNextAnnotationsInfoPlacement(remainingHeight, item);
                        if (_reportData.TryGetValue(item, out reportTemplateUtilizationViewModelBase))
                        {
                            reportTemplateUtilizationViewModelBase.Y = nextYAxis;
                            nextYAxis = reportTemplateUtilizationViewModelBase.Y + reportTemplateUtilizationViewModelBase.Height + 5;
                            remainingHeight = PAGEHEIGHT - nextYAxis;
                            if (remainingHeight <= 0)
                            {
                                _moveWidgetsToNextPage = true;
                            }
                        }
                    }


                    // Widgets handled by their own branch above skip the height check below.
                    else if (item.StartsWith("Acoustic Photo Notes Image"))
                    {
                        CalculateNextPhotoNotesPlacement(remainingHeight, item);
                        if (_reportData.TryGetValue(item, out reportTemplateUtilizationViewModelBase))
                        {
                            reportTemplateUtilizationViewModelBase.Y = nextYAxis;
                            nextYAxis = reportTemplateUtilizationViewModelBase.Y + reportTemplateUtilizationViewModelBase.Height + 5;
                            remainingHeight = PAGEHEIGHT - nextYAxis;
                            if (remainingHeight <= 0)
                            {
                                _moveWidgetsToNextPage = true;
                            }
                        }

                    }
                    else if (_reportData.TryGetValue(item, out reportTemplateUtilizationViewModelBase) && remainingHeight >= reportTemplateUtilizationViewModelBase.Height)
                    {
                        // Reached only when the widget exists and its full Height fits in the
                        // space left; widgets of other types are never split.
                        reportTemplateUtilizationViewModelBase.Y = nextYAxis;
                        nextYAxis = reportTemplateUtilizationViewModelBase.Y + reportTemplateUtilizationViewModelBase.Height + 5;
                        remainingHeight = PAGEHEIGHT - nextYAxis;
                        if (remainingHeight <= 0)
                        {
                            _moveWidgetsToNextPage = true;
                        }
                    }
                    else
                    {
                        // A missing or too-tall widget sets the flag, so it and all later
                        // followers are moved; a missing key is simply ignored by
                        // PrepareWidgetsToNextPage.
                        _moveWidgetsToNextPage = true;
                        PrepareWidgetsToNextPage(item);
                    }

                }
                else
                {
                    PrepareWidgetsToNextPage(item);
                }
            }
        }
        /// <summary>
        /// Reflows a marker-info follower into remainingHeight, or moves it whole to the next page
        /// when too few rows would fit.
        /// </summary>
        private void CalculateNextMarkerInfoPlacement(double remainingHeight, string item)
        {
            if (_reportData.TryGetValue(item, out ReportTemplateUtilizationViewModelBase reportTemplateUtilizationViewModelBase))
            {
                ReportMarkerInfoViewModel reportMarkerInfoViewModel = reportTemplateUtilizationViewModelBase as ReportMarkerInfoViewModel;
                // Marked so MarkerInfoPlacement leaves it alone if this key comes up later as a
                // WidgetsOrder key.
                reportMarkerInfoViewModel.IsPlacementModified = true;
                // After the header, the space is rounded and divided, rounding to nearest: 140
                // units gives 90 / 22 = 4.1, so 4 rows, while 150 gives 100 / 22 = 4.5, so 5 rows.
                int remainingRowsCount = Convert.ToInt32((Convert.ToInt32(remainingHeight - MARKERINFOHEADERHEIGHT)) / MARKERINFOROWHEIGHT);
                remainingRowsCount = remainingRowsCount > 0 ? remainingRowsCount : 0;
                // Four rows or fewer is treated as too little to start the widget here; it moves
                // whole, the flag pushes later followers too, and since it leaves _reportData the
                // caller assigns it no Y.
                if (remainingRowsCount <= 4)
                {
                    PrepareWidgetsToNextPage(item);
                    _moveWidgetsToNextPage = true;
                    return;
                }
                // The rows beyond the fitted count are queued as a new IsExtraData widget; Add
                // throws if the key is already queued.
                if (reportMarkerInfoViewModel.MarkerInfoViewModels.Count > remainingRowsCount)
                {
                    ReportMarkerInfoViewModel extraReportMarkerInfoViewModel = new ReportMarkerInfoViewModel();
                    extraReportMarkerInfoViewModel.IsVisible = true;
                    extraReportMarkerInfoViewModel.IsExtraData = true;
                    extraReportMarkerInfoViewModel.Width = reportMarkerInfoViewModel.Width;
                    extraReportMarkerInfoViewModel.X = reportMarkerInfoViewModel.X;
                    extraReportMarkerInfoViewModel.MarkerInfoViewModels = new ObservableCollection<MarkerInfoDisplay>(reportMarkerInfoViewModel.MarkerInfoViewModels.ToList().GetRange(remainingRowsCount, reportMarkerInfoViewModel.MarkerInfoViewModels.Count - remainingRowsCount));
                    _thermalReportChildPageMeasurementViewModelData.Add(item, extraReportMarkerInfoViewModel);
                    List<MarkerInfoDisplay> currentPageMarkers = reportMarkerInfoViewModel.MarkerInfoViewModels.ToList();
                    currentPageMarkers.RemoveRange(remainingRowsCount, reportMarkerInfoViewModel.MarkerInfoViewModels.Count - remainingRowsCount);
                    reportMarkerInfoViewModel.MarkerInfoViewModels = new ObservableCollection<MarkerInfoDisplay>(currentPageMarkers);
                }

                reportMarkerInfoViewModel.Height = Convert.ToDouble((reportMarkerInfoViewModel.MarkerInfoViewModels?.Count() * MARKERINFOROWHEIGHT)) + MARKERINFOHEADERHEIGHT;
            }
        }
        /// <summary>
        /// Reflows a photo-notes follower into remainingHeight, or moves it whole to the next page
        /// when not one 200-unit row fits.
        /// </summary>
        private void CalculateNextPhotoNotesPlacement(double remainingHeight, string item)
        {
            if (_reportData.TryGetValue(item, out ReportTemplateUtilizationViewModelBase reportTemplateUtilizationViewModelBase))
            {
                ReportPhotoNoteViewModel reportPhotoNoteViewModel = reportTemplateUtilizationViewModelBase as ReportPhotoNoteViewModel;
                // Marked so PhotoNotesPlacement skips it if this key is reached later as a
                // WidgetsOrder key.
                reportPhotoNoteViewModel.IsPlacementModified = true;
                // The space is rounded to an int, then the row quotient is rounded down, so 500
                // units gives 2.5, which becomes 2 rows and 4 images, and 2.6 also gives 2 rows.
                int remainingRowsCount = Convert.ToInt32(Math.Floor(Convert.ToInt32(remainingHeight) / PHOTONOTEIMAGE_HEIGHT)) * PHOTONOTES_PERROW;
                remainingRowsCount = remainingRowsCount > 0 ? remainingRowsCount : 0;
                if (remainingRowsCount == 0)
                {//Preparing next page as free space is not sufficeint for a row in current
                    PrepareWidgetsToNextPage(item);
                    _moveWidgetsToNextPage = true;
                    return;
                }

                // The first remainingRowsCount images stay and the rest are queued under the same
                // key; the flag is not set here, so the caller decides from the new Height whether
                // later followers fit.
                if (reportPhotoNoteViewModel.PhotoNotes.Count > remainingRowsCount)
                {
                    ReportPhotoNoteViewModel extraReportPhotoNoteViewModel = new ReportPhotoNoteViewModel();
                    extraReportPhotoNoteViewModel.IsVisible = true;
                    extraReportPhotoNoteViewModel.IsExtraData = true;
                    extraReportPhotoNoteViewModel.Width = reportPhotoNoteViewModel.Width;
                    extraReportPhotoNoteViewModel.X = reportPhotoNoteViewModel.X;
                    extraReportPhotoNoteViewModel.PhotoNotes = new List<BitmapSource>(reportPhotoNoteViewModel.PhotoNotes.ToList().GetRange(remainingRowsCount, reportPhotoNoteViewModel.PhotoNotes.Count - remainingRowsCount));
                    _thermalReportChildPageMeasurementViewModelData.Add(item, extraReportPhotoNoteViewModel);
                    List<BitmapSource> currentPageMarkers = reportPhotoNoteViewModel.PhotoNotes.ToList();
                    currentPageMarkers.RemoveRange(remainingRowsCount, reportPhotoNoteViewModel.PhotoNotes.Count - remainingRowsCount);
                    reportPhotoNoteViewModel.PhotoNotes = currentPageMarkers;
                }
                // Height is 200 units per started row of two, so 5 images give (5 + 1) / 2 × 200 =
                // 600.
                if (reportPhotoNoteViewModel.PhotoNotes?.Count() % PHOTONOTES_PERROW == 0)
                {
                    reportPhotoNoteViewModel.Height = Convert.ToDouble((reportPhotoNoteViewModel.PhotoNotes?.Count() * 100));
                }
                else
                    reportPhotoNoteViewModel.Height = Convert.ToDouble(((reportPhotoNoteViewModel.PhotoNotes?.Count() + 1) / PHOTONOTES_PERROW * PHOTONOTEIMAGE_HEIGHT));

            }
        }
        #endregion
    }
}
