// Stand-in for Catel's validation types (not served by the registry): a field result (kind,
// message, tag) and the summary of a set of results that a view model hands to its view.
using System.Collections.Generic;
using System.Linq;

namespace Catel.Data
{
    public enum ValidationResultType
    {
        Warning,
        Error
    }

    public partial interface IFieldValidationResult
    {
        string Message { get; }

        object Tag { get; }

        ValidationResultType ValidationResultType { get; }
    }

    public partial class FieldValidationResult : IFieldValidationResult
    {
        /// <summary>
        /// The propertyName argument is dropped in this stub, unlike Catel, whose result keeps it
        /// as PropertyName.
        /// </summary>
        public FieldValidationResult(string propertyName, ValidationResultType validationResultType, string message, object tag = null)
        {
            ValidationResultType = validationResultType;
            Message = message;
            Tag = tag;
        }

        public string Message { get; }

        public object Tag { get; }

        public ValidationResultType ValidationResultType { get; }

        public static FieldValidationResult CreateErrorWithTag(string propertyName, string message, object tag)
        {
            return new FieldValidationResult(propertyName, ValidationResultType.Error, message, tag);
        }
    }

    public partial interface IValidationSummary
    {
        bool HasErrors { get; }

        IEnumerable<IFieldValidationResult> FieldErrors { get; }
    }

    public partial class ValidationSummary : IValidationSummary
    {
        private readonly List<IFieldValidationResult> _results;

        public ValidationSummary(IEnumerable<IFieldValidationResult> results)
        {
            _results = results.ToList();
        }

        public bool HasErrors
        {
            get { return FieldErrors.Any(); }
        }

        public IEnumerable<IFieldValidationResult> FieldErrors
        {
            get { return _results.Where(r => r.ValidationResultType == ValidationResultType.Error); }
        }
    }
}
