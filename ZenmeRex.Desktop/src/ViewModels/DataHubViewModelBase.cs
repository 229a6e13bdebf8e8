using Catel.Data;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

/// <summary>
/// DataHubViewModelBase
/// Defines the base class for  
/// ViewModel: DataHubViewModelBase
/// </summary>
namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// provides a base class for all ViewModels expecting to be displayed
    /// on the datahub workspace.
    /// 
    /// defines how all ViewModels on the datahub will behave in general
    /// 
    /// </summary>
    public abstract class DataHubViewModelBase<T> : ZenmeRexCatelViewModelBase
    {
        #region Definitions

        /// <summary>
        /// Holds the value of whether view is alreaady selected
        /// </summary>
        bool _isSelectedOnce = false;

        /// <summary>
        /// With this 
        /// 
        /// 1. user can go back and forth between any tabbed menu.
        /// 2. loading of any control within a tab happens only once.        
        /// </summary>
        private void OnViewViewSelected()
        {
            // Guard so OnItemFirstSelected runs only on the first selection; later reselections
            // are ignored, which keeps tab content loaded once.
            if (!_isSelectedOnce)
            {
                // Flips false to true; it is never reset, so recreating the view model is the only
                // way to trigger the first-selection load again.
                _isSelectedOnce = !_isSelectedOnce;
                OnItemFirstSelected();
            }            
        }

        /// <summary>
        /// Is Selected property backing variable
        /// </summary>
        public static readonly PropertyData IsSelectedProperty = RegisterProperty<bool>("IsSelected", typeof(bool), false, (sender, args) => ((DataHubViewModelBase<T>)sender).OnViewViewSelected(), true, true, true);

        #endregion

        #region Events

        /// <summary>
        /// This Action will run one the selected item is first selected
        /// </summary>
        protected abstract void OnItemFirstSelected();

        /// <summary>
        /// this method defines the action to be followed when search is requested
        /// </summary>
        protected abstract void OnSearchRequested(object obj);

        /// <summary>
        /// this methods define the actions that should happen when search is requested from a particular 
        /// control.
        /// </summary>
        /// <param name="searchText">what particular text is been searched</param>
        protected abstract void ApplySearchFilter(string searchText);

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the holdervariable indicating
        /// if the display is selected.
        /// </summary>
        public bool IsSelected
        {

            get { return GetValue<bool>(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }

        }

        /// <summary>
        /// Holds the loctor sourc for the data for the view
        /// </summary>
        private CollectionViewSource _collectionList;

        /// <summary>
        /// COllectionlist of data that is been display in the view
        /// update the source get the view to perform the sorting
        /// </summary>
        public ICollectionView CollectionList
        {
            get
            {
                if (_collectionList != null && _collectionList.View != null)
                {
                    ICollectionView view = _collectionList.View;

                    // Grouping is rebuilt on every read of the property, so each rebind ends up
                    // with exactly one grouping by IsCustomTemplate rather than a growing list.
                    view.GroupDescriptions.Clear();
                    view.GroupDescriptions.Add(new PropertyGroupDescription("IsCustomTemplate"));

                    return view;
                }

                // Null until a view exists, which happens after a source is assigned via
                // RaiseCollectionChanged.
                return null;
            }
        }

        /// <summary>
        /// Holds the values for all the Data Display
        /// </summary>
        public virtual ObservableCollection<T> DataList { get; set; }

        public ICommand OnSearchCommand { get; set; }


        #endregion

        #region Private/Protected Methods

        /// <summary>
        /// occurs when date updates and ask the UI for a refresh
        /// </summary>
        /// <param name="data"></param>
        protected void RaiseCollectionChanged(object data)
        {
            if (_collectionList != null)
            {
                // Replacing the source creates a new view, so a change notification is raised and
                // bindings fetch it, with grouping re-applied by the getter.
                _collectionList.Source = data;
                this.RaisePropertyChanged(nameof(CollectionList));
            }
        }
        #endregion

        #region Construction

        /// <summary>
        /// DataHubViewModelBase Class Construction
        /// </summary>
        public DataHubViewModelBase() : base(null)
        {
            _collectionList = new CollectionViewSource();
            // The command passes its parameter straight through to the derived search handler.
            this.OnSearchCommand = new RelayCommand(this.OnSearchRequested);
        }

        #endregion
    }
}
