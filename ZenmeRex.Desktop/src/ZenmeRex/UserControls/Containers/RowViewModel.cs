using ZenmeRex.Base.Default;

namespace ZenmeRex.UserControls.Containers
    {
    /// <summary>
    /// Wraps one data item with a selection flag for use in a RowCollection.
    /// </summary>
    public class RowViewModel<T> : ZenmeRexViewModelBase
    {
        // Fields
        private bool _isSelected;

        /// <summary>
        /// The item contained in the row.
        /// </summary>
        public T RowDataItem { get; set; }        

        // Methods

        /// <summary>
        /// Initializes a new instance of the RowViewModel class.
        /// </summary>
        /// <param name="dataItem">An item to be contained in the row.</param>
        public RowViewModel(T dataItem)
        {            
            RowDataItem = dataItem;
        }

        /// <summary>
        /// Whether is row is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // The change is raised even when the value is unchanged, so RowCollection hears
                // every assignment, including those in its bulk loop.
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }   
    }
}
