using System;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    /// <summary>
    /// Appendix page entry with an editable page name; it inherits footer and border handling from
    /// the cover page.
    /// </summary>
    public class AppendixPageViewModel:CoverPageSelectionViewModel
    {
        /// <summary>
        /// Private field to hold page name
        /// </summary>
        private string _pageName;

        /// <summary>
        /// constructor for appendix page viewmodel
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        /// <param name="pageTitle"></param>
        /// <param name="command"></param>
        public AppendixPageViewModel(string id, string title,bool hasFooter,bool hasPageBorder,string pageTitle,ICommand command) 
            : base(id, title, hasFooter, hasPageBorder)
        {
            _pageName = pageTitle;
            DeleteCommand = command;

        }

        /// <summary>
        /// Public event handler which notifies the viewpage when ever appendix text changes
        /// </summary>
        public override event EventHandler<object> OnDataUpdated;

        /// <summary>
        /// Public property used to get or set the page name.
        /// And whenever the value is changed, event notification is raised to the UI element to update.
        /// </summary>
        public String PageName
        {
            get { return _pageName; }
            set
            {
                // Setting the same name again raises nothing, so listeners are not notified twice.
                if (_pageName != value)
                {
                    _pageName = value;
                    RaisePropertyChanged("PageName");
                    OnDataUpdated?.Invoke(Id, _pageName);
                }
            }
        }

        /// <summary>
        /// This property holds the command object to delete the pagename from UI list element.
        /// </summary>
        public ICommand DeleteCommand { get; set; }
    }
}
