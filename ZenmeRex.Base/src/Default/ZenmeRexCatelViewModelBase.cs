using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Windows.Threading;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using ZenmeRex.Base.Interface;

namespace ZenmeRex.Base.Default;

/// <summary>
/// Catel view model base adding error state, validation notification and lazy async property
/// loading.
/// </summary>
public abstract class ZenmeRexCatelViewModelBase : ViewModelBase, IZenmeRexCatelViewModelBase
{
    protected IZenmeRexModel _model;
    private readonly ConcurrentDictionary<string, bool> _propertyRequests = new ConcurrentDictionary<string, bool>();
    
    /// <summary>
    /// Gets the services locator.
    /// </summary>
    /// <value>
    /// The services locator.
    /// </value>
    public IServiceLocator ServiceLocator { get; private set; }

    /// <summary>
    /// Gets the value of a property, loading it asynchronously on first request.
    /// </summary>
    /// <typeparam name="T">Return type</typeparam>
    /// <param name="property">The property.</param>
    /// <param name="asyncCall">Asynchronous call</param>
    protected T GetValueAsync<T>(PropertyData property, Func<Task<T>> asyncCall)
    {
        var value = GetValue<T>(property);
        // A non-null value or a load already in flight returns at once, so each property starts at
        // most one load at a time.
        if (value != null || _propertyRequests.ContainsKey(property.Name))
        {
            return value;
        }
        // Marked before dispatching so repeated getter calls during the load do not queue
        // duplicate requests.
        _propertyRequests[property.Name] = true;
        // Queued on the calling thread's dispatcher, so the result is set back on that thread.
        Dispatcher.CurrentDispatcher.InvokeAsync(async () =>
        {
            try
            {
                var valueToSet = await asyncCall();
                SetValue(property, valueToSet);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                HasError = true;
            }
            finally
            {
                // The flag is cleared whether or not the load succeeded, so a later call can retry.
                _propertyRequests.TryRemove(property.Name, out _);
            }
        });
        // The first request returns the current null or default value; the loaded value arrives
        // through SetValue's change notification.
        return value;
    }
    /// <summary>
    /// Called when the validation has been completed.
    /// </summary>
    /// <param name="validationContext">The validation context.</param>
    protected override void OnValidated(IValidationContext validationContext)
    {
        base.OnValidated(validationContext);
        // Raised after Catel's own handling so subscribers see the finished validation state.
        Validated?.Invoke(this, EventArgs.Empty);
    }
    private string _errorMessage;
    /// <summary>
    /// Gets or sets the error message.
    /// </summary>
    /// <value>The error message.</value>
    public string ErrorMessage
    {
        get
        {
            return _errorMessage;
        }
        set
        {
            // Skips notification when the value is unchanged.
            if (_errorMessage == value)
            {
                return;
            }
            _errorMessage = value;
            RaisePropertyChanged(nameof(ErrorMessage));
        }
    }
    /// <summary>
    /// Occurs when the validation has been completed.
    /// </summary>
    public event EventHandler Validated;
    private bool _hasError;
    /// <summary>
    /// Gets or sets a value indicating whether this instance has an error.
    /// </summary>
    /// <value><c>true</c> if this instance has an error; otherwise, <c>false</c>.</value>
    public bool HasError 
    {
        get
        {
            return _hasError;
        }
        set
        {
            // Skips notification when the value is unchanged.
            if (_hasError == value)
            {
                return;
            }
            _hasError = value;
            RaisePropertyChanged(nameof(HasError));
        }
    }

    protected ZenmeRexCatelViewModelBase(IZenmeRexModel model = null)
    {
        // Resolved once at construction for use by derived view models.
        ServiceLocator = this.GetServiceLocator();
        _model = model;
    }
}
