using System;
using System.ComponentModel;
using Catel.IoC;
using GalaSoft.MvvmLight;
using ZenmeRex.Base.Interface;

namespace ZenmeRex.Base.Default
{
    /// <summary>
    /// Generic ViewModelBase class.
    /// </summary>
    public abstract class ZenmeRexViewModelBase : ViewModelBase, IDataErrorInfo, IDisposable
    {
        #region properties

        private IServiceLocator _catelServiceLocator;
        private string _title;
        
        /// <summary>
        /// Selmetra Model that ViewModel is bound to...
        /// </summary>
        protected IZenmeRexModel _model;
        #endregion
        
        /// <summary>
        /// Default constructor for use withe Catel IOc
        /// </summary>
        protected ZenmeRexViewModelBase()
        {
            // Uses Catel's default locator even though this class derives from the MVVM Light
            // base.
            _catelServiceLocator  = Catel.IoC.ServiceLocator.Default;
        }
        
        /// <summary>
        /// Chains to the parameterless constructor so the service locator is always set.
        /// </summary>
        protected ZenmeRexViewModelBase(IZenmeRexModel model) : this()
        {
            _model = model;
        }

        
        /// <summary>
        /// The Title property can be used to specify the title of a window. A mvvm framework like Catel automatically
        /// retrieves the value and uses it to set the title of a window, for example.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public virtual string Title
        {
            get { return _title; }
            set
            {
                // Raises PropertyChanged on every set, even when the value is the same.
                _title = value;
                RaisePropertyChanged("Title");
            }
        }
        
        public event EventHandler ViewModelClosed;
    
        public IServiceLocator CatelServiceLocator => _catelServiceLocator;

        #region overloadable methods

        protected virtual void OnViewModelClosed()
        {
            // Derived classes call this when closing; no subscribers is allowed.
            ViewModelClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Override to return a message for the property; an empty string means no error.
        /// </summary>
        protected virtual string PrepareErrorMessage(string propertyName)
        {
            return string.Empty;
        }

        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }
        #endregion
        #region needed as we implement the IDataErrorInfo
        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        public string Error
        {
            // An empty string reports no object-level error; only per-property messages apply.
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get
            {
                // WPF binding queries this per property when validating.
                return PrepareErrorMessage(propertyName); 
            }
        }
        #endregion
        
        #region IDisposable pattern
        
        public void Dispose()
        {
            OnDispose(true);
            // Finalization is suppressed although no finalizer is declared here.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Override to release resources; always called with true from Dispose.
        /// </summary>
        protected virtual void OnDispose(bool disposing) 
        {
        }
        #endregion
    }
}
