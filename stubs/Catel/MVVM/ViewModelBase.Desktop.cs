// Stand-in for Catel's MVVM layer (not served by the registry): the parts of a view model the
// desktop uses - initialization, the parent / child view model tree, cancel-and-close, and
// validation into the [ValidationToViewModel] summaries. No WPF types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Catel.Data;

namespace Catel.MVVM
{
    public partial interface IViewModel
    {
        string Title { get; }

        bool IsClosed { get; }

        event EventHandler<ViewModelClosedEventArgs> Closed;

        Task<bool> CloseViewModel(bool? result);
    }

    public abstract partial class ViewModelBase : IViewModel
    {
        private readonly List<IViewModel> _childViewModels = new List<IViewModel>();
        private List<IFieldValidationResult> _fieldValidationResults = new List<IFieldValidationResult>();

        public IViewModel ParentViewModel { get; private set; }

        /// <summary>Sets the view model of the view this one stands in, and joins its children.</summary>
        public void SetParentViewModel(IViewModel parentViewModel)
        {
            ParentViewModel = parentViewModel;
            if (parentViewModel is ViewModelBase parent)
            {
                lock (parent._childViewModels)
                {
                    parent._childViewModels.Add(this);
                }
            }
        }

        protected virtual Task Initialize()
        {
            return Task.FromResult(0);
        }

        /// <summary>Cancels and closes with a false result.</summary>
        public Task<bool> CancelAndCloseViewModel()
        {
            return CloseViewModel(false);
        }

        public IEnumerable<IViewModel> GetChildViewModels()
        {
            lock (_childViewModels)
            {
                return _childViewModels.ToList();
            }
        }

        /// <summary>True while the last validation gave field errors.</summary>
        public bool HasErrors
        {
            get { return _fieldValidationResults.Any(r => r.ValidationResultType == ValidationResultType.Error); }
        }

        /// <summary>
        /// Collects the field results of ValidateFields, fills every [ValidationToViewModel]
        /// summary with the results of its tag, and returns whether the view model is free of errors.
        /// </summary>
        protected bool ValidateViewModel(bool force = false, bool notifyChangedPropertiesOnly = true)
        {
            var results = new List<IFieldValidationResult>();
            ValidateFields(results);
            _fieldValidationResults = results;
            foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                var attribute = property.GetCustomAttributes(typeof(ValidationToViewModelAttribute), true).OfType<ValidationToViewModelAttribute>().FirstOrDefault();
                if (attribute == null || !property.CanWrite)
                {
                    continue;
                }
                var tagged = results.Where(r => attribute.Tag == null || Equals(r.Tag, attribute.Tag)).ToList();
                property.SetValue(this, new ValidationSummary(tagged));
                RaisePropertyChanged(property.Name);
            }
            RaisePropertyChanged(nameof(HasErrors));
            OnValidated(new ValidationContext());
            return !HasErrors;
        }

        protected virtual void ValidateFields(List<IFieldValidationResult> validationResults)
        {
        }
    }

    /// <summary>Marks a view model property that receives the validation summary of the results with the tag.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public partial class ValidationToViewModelAttribute : Attribute
    {
        public object Tag { get; set; }
    }
}
