/*
 * Holds report annotations grouped by category: the container keeps one view model per category,
 * and each item joins its annotation values into one multi-line text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportAnnotationsViewModel : ReportOverflowItemsViewModel
    {
        protected override void OnDispose(bool disposing)
        {
            _reportAnnotationViewModels.Clear();
        }

        public ReportAnnotationsViewModel()
        {
            _reportAnnotationViewModels = new ObservableCollection<ReportAnnotationViewModel>();
        }

        private ObservableCollection<ReportAnnotationViewModel> _reportAnnotationViewModels;

        /// <summary>
        /// The setter raises no change notification, so swapping the collection doesn't update
        /// bindings.
        /// </summary>
        public ObservableCollection<ReportAnnotationViewModel> ReportAnnotationViewModels
        {
            get => _reportAnnotationViewModels;
            set
            {
                _reportAnnotationViewModels = value;
            }
        }
    }

    public class ReportAnnotationViewModel : Base.Default.ZenmeRexViewModelBase
    {
        public ReportAnnotationViewModel(string categoryValue, IList<string> annotationValues)
        {
            _categoryValue = categoryValue;
            AnnotationValues = annotationValues;
        }

        private string _categoryValue;

        public string CategoryValue
        {
            get => _categoryValue;
            set
            {
                _categoryValue = value;
            }
        }

        public IList<string> AnnotationValues { get; set; }
        private string _annotationValue;
        /// <summary>
        /// Built lazily on first read: each value is followed by a line break, then trailing
        /// whitespace is trimmed, so ["A", "B"] gives A and B on two lines with no trailing break.
        /// The result is cached, but an empty result, or setting null or empty, makes the next read
        /// rebuild it; a null AnnotationValues throws there.
        /// </summary>
        public string AnnotationValue
        {
            get
            {
                if (string.IsNullOrEmpty(_annotationValue))
                {
                    var sb = new StringBuilder();
                    foreach (var annotation in AnnotationValues)
                    {
                        sb.Append(annotation);
                        sb.AppendLine();
                    }

                    _annotationValue = sb.ToString().TrimEnd(Array.Empty<char>());
                }

                return _annotationValue;
            }
            set
            {
                _annotationValue = value;
            }
        }

    }
}
