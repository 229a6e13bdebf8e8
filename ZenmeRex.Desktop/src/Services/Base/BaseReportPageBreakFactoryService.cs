/*
 * Lays report widgets out on fixed-height pages and splits notes lists that overflow a page into
 * continuation widgets placed on child pages. GetReportPages resets the layout state, calls the
 * virtual hooks PrepareReportPages and then PrepareReportChildPages, which do nothing in this
 * class, and returns _reportPages. The fields act as a shared layout cursor between the helper
 * calls. _currentYAxis is the next free Y position, _remainingHeightInChildPage is the space left
 * below it, and the two move flags mark the current page as full. Each note's height is measured
 * with WPF FormattedText, and those heights decide how many notes fit on a page.
 */
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.ModelEntities.Measurements;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ZenmeRex.Desktop.Services.Base
{
    /// <summary>
    /// Defines the <see cref="BaseReportPageBreakFactoryService" />.
    /// </summary>
    public class BaseReportPageBreakFactoryService : Default.AbstractReportPageBreakFactory
    {
        #region Constants

        /// <summary>
        /// Defines the PAGEHEIGHT.
        /// </summary>
        public const double PAGEHEIGHT = 790;

        /// <summary>
        /// Defines the WIDGETSMARGIN.
        /// </summary>
        public const double WIDGETSMARGIN = 5;

        /// <summary>
        /// Defines the NOTESINFOHEADERHEIGHT.
        /// </summary>
        public const double NOTESINFOHEADERHEIGHT = 60;

        #endregion

        #region Fields

        /// <summary>
        /// Defines the _reportPages.
        /// </summary>
        protected List<ThermalReportPreviewContentBaseViewModel> _reportPages = new List<ThermalReportPreviewContentBaseViewModel>();

        /// <summary>
        /// Defines the _thermalReportChildPageMeasurementViewModelData.
        /// </summary>
        protected Dictionary<string, ReportTemplateUtilizationViewModelBase> _thermalReportChildPageMeasurementViewModelData = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();

        /// <summary>
        /// Defines the _thermalReportChildCurrentPageMeasurementViewModelData.
        /// </summary>
        protected Dictionary<string, ReportTemplateUtilizationViewModelBase> _thermalReportChildCurrentPageMeasurementViewModelData;

        /// <summary>
        /// Defines the _id.
        /// </summary>
        protected string _id;

        /// <summary>
        /// Defines the _reportData.
        /// </summary>
        protected Dictionary<string, ReportTemplateUtilizationViewModelBase> _reportData;

        /// <summary>
        /// Defines the _currentYAxis.
        /// </summary>
        protected double _currentYAxis;

        /// <summary>
        /// Defines the _moveWidgetsToNextChildPage.
        /// </summary>
        protected bool _moveWidgetsToNextChildPage;

        /// <summary>
        /// Defines the _moveWidgetsToNextPage.
        /// </summary>
        protected bool _moveWidgetsToNextPage;

        /// <summary>
        /// Defines the _remainingHeightInChildPage.
        /// </summary>
        protected double _remainingHeightInChildPage;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseReportPageBreakFactoryService"/> class.
        /// </summary>
        public BaseReportPageBreakFactoryService()
        {
        }

        #endregion

        #region MyRegion

        /// <summary>
        /// The GetReportPages.
        /// </summary>
        /// <param name="id">The id<see cref="string"/>.</param>
        /// <param name="reportData">The reportData<see cref="Dictionary{string, ReportTemplateUtilizationViewModelBase}"/>.</param>
        /// <returns>The <see cref="List{ThermalReportPreviewContentBaseViewModel}"/>.</returns>
        public override List<ThermalReportPreviewContentBaseViewModel> GetReportPages(string id, Dictionary<string, ReportTemplateUtilizationViewModelBase> reportData)
        {
            // State is reset on every call so that one instance can lay out several reports
            // without stale overflow entries or an old Y cursor carrying over.
            _id = id;
            _reportData = reportData;
            _reportPages = new List<ThermalReportPreviewContentBaseViewModel>();
            _thermalReportChildPageMeasurementViewModelData = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();
            _thermalReportChildCurrentPageMeasurementViewModelData = new Dictionary<string, ReportTemplateUtilizationViewModelBase>();
            _currentYAxis = 0;
            _moveWidgetsToNextChildPage = false;
            _moveWidgetsToNextPage = false;
            // Main pages are prepared before child pages. The notes-placement helpers queue
            // overflow in _thermalReportChildPageMeasurementViewModelData, and only the child-page
            // helpers take entries out of that queue.
            PrepareReportPages();
            PrepareReportChildPages();
            return _reportPages;
        }

        /// <summary>
        /// The PrepareReportPages.
        /// </summary>
        protected virtual void PrepareReportPages()
        {
        }

        /// <summary>
        /// The PrepareWidgetsInChildPages.
        /// </summary>
        /// <param name="id">The id<see cref="string"/>.</param>
        protected void PrepareWidgetsInChildPages(string id)
        {
            // Only widgets still waiting in the overflow queue are placed. A placed widget moves
            // to the current child page's dictionary, so a second call with the same id does
            // nothing.
            if (_thermalReportChildPageMeasurementViewModelData.TryGetValue(id, out ReportTemplateUtilizationViewModelBase item))
            {
                if (_moveWidgetsToNextChildPage == false)
                {
                    // The widget is placed at the cursor only if its full height fits. Example:
                    // with the cursor at 600 and 190 remaining, a 150-high widget goes to Y 600.
                    // The cursor moves to 600 + 150 + 5 = 755, which leaves 790 - 755 = 35.
                    if (_remainingHeightInChildPage >= item.Height)
                    {
                        item.Y = _currentYAxis;
                        _currentYAxis = item.Y + item.Height + WIDGETSMARGIN;
                        _remainingHeightInChildPage = PAGEHEIGHT - _currentYAxis;
                        // With zero or less left, the page counts as full. While this flag stays
                        // set, this method and PrepareNotesInfoInChildPages place nothing.
                        if (_remainingHeightInChildPage <= 0)
                        {
                            _moveWidgetsToNextChildPage = true;
                        }
                        // Add throws on a duplicate id, so each child page needs its own
                        // current-page dictionary, or this one must be cleared between pages.
                        _thermalReportChildCurrentPageMeasurementViewModelData.Add(id, item);
                        _thermalReportChildPageMeasurementViewModelData.Remove(id);
                    }
                    else
                    {
                        // A widget that does not fit stays in the overflow queue for a later child
                        // page.
                        _moveWidgetsToNextChildPage = false;
                    }
                }
            }
        }

        /// <summary>
        /// The PrepareReportChildPages.
        /// </summary>
        protected virtual void PrepareReportChildPages()
        {
        }

        /// <summary>
        /// The NotesInfoPlacement.
        /// </summary>
        /// <param name="item">The item<see cref="string"/>.</param>
        protected virtual void NotesInfoPlacement(string item)
        {
            // Fits a notes widget on its main page below its header and queues the notes that do
            // not fit as a continuation widget under the same key.
            if (_reportData.TryGetValue(item, out ReportTemplateUtilizationViewModelBase value))
            {
                // The flag is cleared for every notes widget found and set again below only when
                // this widget overflows.
                _moveWidgetsToNextPage = false;
                // The key must name a ReportNotesViewModel; the as-cast gives null for any other
                // type.
                var reportNotesViewModel = value as ReportNotesViewModel;

                // A widget that CalculateNextNotesInfoPlacement has already split keeps its notes
                // and height as they are.
                if (reportNotesViewModel.IsPlacementModified)
                {
                    return;
                }

                // The space for notes is the page height minus the widget's top and its 60-unit
                // header, rounded to a whole number. Example: at Y 500 this gives 790 - 560 = 230.
                double remainingHeight = Convert.ToInt32(PAGEHEIGHT - (reportNotesViewModel.Y + NOTESINFOHEADERHEIGHT));
                var maxNotesCountFit = GetMaxNumberOfNotesFitting(reportNotesViewModel, remainingHeight, out double totalNotesHeight);

                // Notes beyond the fitting count move into a new continuation widget, and the
                // original keeps only the first maxNotesCountFit notes. Example: with 7 notes and
                // 4 that fit, notes 5 to 7 are queued.
                if (reportNotesViewModel.Notes.Count > maxNotesCountFit)
                {
                    _moveWidgetsToNextPage = true; //set this flag to true to move widget to next child page,in case of notes info
                    ReportNotesViewModel notesInfoContent = new ReportNotesViewModel
                    {
                        IsVisible = true,
                        IsExtraData = true,
                        Width = reportNotesViewModel.Width,
                        X = reportNotesViewModel.X,
                        Notes = new System.Collections.ObjectModel.ObservableCollection<ITextNoteData>(reportNotesViewModel.Notes.ToList().GetRange(maxNotesCountFit, reportNotesViewModel.Notes.Count - maxNotesCountFit))
                    };
                    // Add throws if overflow is already queued under this key.
                    _thermalReportChildPageMeasurementViewModelData.Add(item, notesInfoContent);
                    var notesOnCurrentPage = reportNotesViewModel.Notes.ToList();
                    notesOnCurrentPage.RemoveRange(maxNotesCountFit, reportNotesViewModel.Notes.Count - maxNotesCountFit);
                    reportNotesViewModel.Notes = new System.Collections.ObjectModel.ObservableCollection<ITextNoteData>(notesOnCurrentPage);
                }
                // The height covers only the notes that stayed plus the header, so a widget where
                // no note fits is still 60 high.
                reportNotesViewModel.Height = totalNotesHeight + NOTESINFOHEADERHEIGHT;
            }
        }

        /// <summary>
        /// The PrepareNotesInfoInChildPages.
        /// </summary>
        /// <param name="id">The id<see cref="string"/>.</param>
        protected virtual void PrepareNotesInfoInChildPages(string id)
        {
            // Places queued notes overflow on the current child page and splits it again if it
            // still does not fit. Nothing happens once the page is flagged full.
            if (_moveWidgetsToNextChildPage == false && _thermalReportChildPageMeasurementViewModelData.TryGetValue(id, out ReportTemplateUtilizationViewModelBase viewModel))
            {
                var reportNotesViewModel = viewModel as ReportNotesViewModel;

                // If the id appears in any WidgetsOrder list, the notes continue at the cursor
                // after space for the header is taken off. Otherwise they start at Y 10 with 730
                // units available.
                if (WidgetsOrder?.Count > 0 && WidgetsOrder.Values.ToList().Exists(x => x.Contains(id)))
                {
                    reportNotesViewModel.Y = _currentYAxis;
                    _remainingHeightInChildPage = _remainingHeightInChildPage - NOTESINFOHEADERHEIGHT;
                }
                else
                {
                    reportNotesViewModel.Y = 10;
                    _remainingHeightInChildPage = 730;
                }

                var maxNotesCount = GetMaxNumberOfNotesFitting(reportNotesViewModel, _remainingHeightInChildPage, out double totalNotesHeight);

                // When not even one note fits, the entry stays queued untouched. A caller that
                // loops until the queue is empty must start a new page before calling again.
                if (maxNotesCount == 0 && reportNotesViewModel.Notes.Count != 0)
                {
                    // for avoiding endless loop
                    return;
                }

                // The same object is recorded on the page before its notes are trimmed, so the
                // trim below also shows in this entry.
                _thermalReportChildCurrentPageMeasurementViewModelData.Add(id, reportNotesViewModel);

                // The leftover notes replace the queued entry under the same key, so the next
                // child page continues where this one stopped. When every note fits, the key
                // leaves the queue.
                if (reportNotesViewModel.Notes?.Count > maxNotesCount)
                {
                    ReportNotesViewModel notesInfoContent = new ReportNotesViewModel
                    {
                        Width = reportNotesViewModel.Width,
                        X = reportNotesViewModel.X,
                        IsExtraData = true,
                        Notes = new System.Collections.ObjectModel.ObservableCollection<ITextNoteData>(reportNotesViewModel.Notes.ToList().GetRange(maxNotesCount, reportNotesViewModel.Notes.Count - maxNotesCount))
                    };
                    _thermalReportChildPageMeasurementViewModelData[id] = notesInfoContent;

                    var notesOnCurrentPage = reportNotesViewModel.Notes.ToList();
                    notesOnCurrentPage.RemoveRange(maxNotesCount, reportNotesViewModel.Notes.Count - maxNotesCount);
                    reportNotesViewModel.Notes = new System.Collections.ObjectModel.ObservableCollection<ITextNoteData>(notesOnCurrentPage);
                }
                else
                {
                    _ = _thermalReportChildPageMeasurementViewModelData.Remove(id);
                }

                reportNotesViewModel.Height = totalNotesHeight + NOTESINFOHEADERHEIGHT;

                // The cursor moves to the widget's bottom with no WIDGETSMARGIN added. Example: Y
                // 10 and height 700 leave 790 - 710 = 80.
                _currentYAxis = reportNotesViewModel.Y + reportNotesViewModel.Height;
                _remainingHeightInChildPage = PAGEHEIGHT - _currentYAxis;
                if (_remainingHeightInChildPage <= 0)
                {
                    _moveWidgetsToNextChildPage = true;
                }
            }
        }

        /// <summary>
        /// The CalculateNextNotesInfoPlacement.
        /// </summary>
        /// <param name="remainingHeight">The remainingHeight<see cref="double"/>.</param>
        /// <param name="item">The item<see cref="string"/>.</param>
        protected virtual void CalculateNextNotesInfoPlacement(double remainingHeight, string item)
        {
            // Splits a notes widget against a height the caller supplies rather than one derived
            // from the page. It leaves _moveWidgetsToNextPage unchanged.
            if (_reportData.TryGetValue(item, out ReportTemplateUtilizationViewModelBase value))
            {
                var reportNotesViewModel = value as ReportNotesViewModel;
                // Set before splitting, so that a later NotesInfoPlacement call for this widget
                // returns early instead of splitting it a second time.
                reportNotesViewModel.IsPlacementModified = true;
                var maxNotesCountFit = GetMaxNumberOfNotesFitting(reportNotesViewModel, remainingHeight, out double totalNotesHeight);

                if (reportNotesViewModel.Notes.Count > maxNotesCountFit)
                {
                    ReportNotesViewModel notesInfoContent = new ReportNotesViewModel
                    {
                        IsVisible = true,
                        IsExtraData = true,
                        Width = reportNotesViewModel.Width,
                        X = reportNotesViewModel.X,
                        Notes = new System.Collections.ObjectModel.ObservableCollection<ITextNoteData>(reportNotesViewModel.Notes.ToList().GetRange(maxNotesCountFit, reportNotesViewModel.Notes.Count - maxNotesCountFit))
                    };
                    // As in NotesInfoPlacement, Add throws if overflow is already queued under
                    // this key.
                    _thermalReportChildPageMeasurementViewModelData.Add(item, notesInfoContent);
                    var notesOnCurrentPage = reportNotesViewModel.Notes.ToList();
                    notesOnCurrentPage.RemoveRange(maxNotesCountFit, reportNotesViewModel.Notes.Count - maxNotesCountFit);
                    reportNotesViewModel.Notes = new System.Collections.ObjectModel.ObservableCollection<ITextNoteData>(notesOnCurrentPage);
                }

                reportNotesViewModel.Height = totalNotesHeight + NOTESINFOHEADERHEIGHT;
            }
        }

        /// <summary>
        /// The GetMaxNumberOfNotesFitting.
        /// </summary>
        /// <param name="reportNotesViewModel">The reportNotesViewModel<see cref="ReportNotesViewModel"/>.</param>
        /// <param name="remainingHeight">The remainingHeight<see cref="double"/>.</param>
        /// <param name="totalNotesHeight">The totalNotesHeight<see cref="double"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        private int GetMaxNumberOfNotesFitting(ReportNotesViewModel reportNotesViewModel, double remainingHeight, out double totalNotesHeight)
        {
            // Counts how many notes, taken in order, fit in the given height and returns their
            // combined height through totalNotesHeight. Counting stops at the first note that does
            // not fit, so a shorter note later in the list is never pulled forward.
            int notesCountFit = 0;
            totalNotesHeight = 0;
            // Example: 230 available becomes 220. Notes of 100, 100 and 40 give running totals of
            // 100, 200 and then 240, which is more than 220, so 2 notes fit with a total of 200.
            remainingHeight = remainingHeight - 10;//Buffer added for SD Cards labels
            foreach (var note in reportNotesViewModel.Notes)
            {
                var noteHeight = GetHeightRequiredForNotes(note.Note);
                totalNotesHeight = totalNotesHeight + noteHeight;
                if (remainingHeight < totalNotesHeight)
                {
                    totalNotesHeight = totalNotesHeight - noteHeight;
                    return notesCountFit;
                }
                else
                {
                    notesCountFit++;
                }
            }
            // This is reached when every note fits. An empty list returns 0 with a total height of
            // 0.
            return notesCountFit;
        }

        /// <summary>
        /// The GetHeightRequiredForNotes.
        /// </summary>
        /// <param name="notes">The notes<see cref="string"/>.</param>
        /// <returns>The <see cref="double"/>.</returns>
        private double GetHeightRequiredForNotes(string notes)
        {
            // The height comes from laying the text out in Helvetica at size 12, wrapped at 580
            // wide, rounded up, plus 6. Example: a measured 27.6 becomes 28 + 6 = 34.
            return Math.Ceiling(new FormattedText(notes, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Helvetica"), 12, Brushes.Black)
            {
                MaxTextWidth = 580,
            }.Height) + 6;//with extra padding for padding,margin and best fitting
        }

        #endregion
    }
}
